/*
 * Coordinates the per-device logger threads held in DeviceSystem.DeviceList. StartLoggerThread
 * configures each device's logger from the server settings and starts the enabled ones.
 * LoggerThreadFunction is the supervising loop that polls every 500 ms: it pushes changed settings
 * to the loggers, shows the lowest device progress, reports changes in the stopped state and
 * restarts the read in periodic mode. StopLoggerThread and AbortLoggerThread end a run. Init must
 * run first so that communication exceptions reach NotifyException, and MainForm must be set
 * before any error box can be shown.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using RennoMex.CommonLib;
using RennoMex.DebugLib;
using RennoMex.Device;
using RennoMex.Interface;
using RennoMex.Cam;
using RennoMex.Aplus;
using RennoMex.Aplus.Logger;
using RennoMex.Language;

namespace RennoMex.FenneVan
{
    public static class SystemLoggerThread
    {
        /// <summary>
        /// Called by LoggerThreadFunction with true or false each time the all-stopped state
        /// changes, and on its first active pass if everything is already stopped.
        /// </summary>
        public static NotifyStopDelegate NotifyStopped;
        /// <summary>
        /// While false, the supervising loop only sleeps and updates the error status. Setting it
        /// false during a pass ends the device loop early.
        /// </summary>
        public static bool ThreadRunning { get; set; }

        public static Form MainForm { get; set; }

        public static void Init()
        {
            Communication.NotifyException = new NotifyInterfaceExceptionDelegate(NotifyException);
        }

        /// <summary>
        /// Returns true for an empty device list.
        /// </summary>
        public static bool IsEveryLoggerStoped()
        {
            foreach (DeviceBase dev in DeviceSystem.DeviceList)
                if (dev.LoggerThread.IsRunning)
                    return false;
            return true;
        }

        public static void EnableAllLoggers(bool enabled)
        {
            foreach (DeviceBase dev in DeviceSystem.DeviceList)
                dev.LoggerThread.Enabled = enabled;
        }

        public static void StopAllLoggers()
        {
            foreach (DeviceBase dev in DeviceSystem.DeviceList)
                if (dev.LoggerThread != null)
                    dev.LoggerThread.StopLoggerThread();
        }

        public delegate void ShowErrorDelegate(String Message);

        /// <summary>
        /// Off the UI thread the call is posted with BeginInvoke, so the logger thread does not
        /// wait for the user to close the box.
        /// </summary>
        private static void ShowError(String value)
        {
            if (MainForm.InvokeRequired)
                MainForm.BeginInvoke(new ShowErrorDelegate(ShowError), value);
            else
                MessageBox.Show(MainForm, value, "Error");
        }

        /// <summary>
        /// Every exception is written to the debug log. A message box appears only when
        /// StopOnCommunicationError is set, or when the exception is an ErrorExeption whose action
        /// is NoConnection. For an ErrorExeption, its Language is also set to
        /// Sprache.ErrorLanguageId.
        /// </summary>
        public static void NotifyException(Exception Ex)
        {
            bool showError = DeviceSystem.ServerSettings.StopOnCommunicationError;
            String Message = Ex.Message;

            ErrorExeption acFtEx = Ex as ErrorExeption;
            if (acFtEx != null)
                acFtEx.Language = Sprache.ErrorLanguageId;
            if (acFtEx != null && acFtEx.Action == ErrorAction.NoConnection)
                showError = true;

            DebugInfo.AppendDebugInfo("Error: " + Ex.Message + " \r\n");
            if (showError == true)
                ShowError(Message);
        }

        /// <summary>
        /// If several devices hold an error, the last one in the list wins. If none do, the status
        /// is cleared to an empty string.
        /// </summary>
        private static void ShowErrorStatus()
        {
            String Message = String.Empty;
            foreach (DeviceBase dev in DeviceSystem.DeviceList)
                if (dev.LoggerThread != null && !String.IsNullOrEmpty(dev.LoggerThread.ErrorMessage))
                    Message = dev.LoggerThread.ErrorMessage;
            DeviceSystem.Progress.StatusMessage = Message;
        }

        /// <summary>
        /// The server settings are stopped first. Then every device is flagged as aborting and
        /// asked to stop, and the caller spins without sleeping until every logger reports that it
        /// is not running. Caching is turned off only after all loggers have stopped.
        /// </summary>
        public static void StopLoggerThread()
        {
            if (DeviceSystem.ServerSettings == null)
                return;

            DeviceSystem.ServerSettings.Stop();

            foreach (DeviceBase dev in DeviceSystem.DeviceList)
            {
                dev.LoggerThreadIsAborting = true;
                dev.LoggerThread.StopLoggerThread();
                dev.DeviceMenu.CheckLoggerReadMenuItems();
            }

            while (!IsEveryLoggerStoped()) ;

            if (DeviceSystem.Progress != null)
                DeviceSystem.Progress.Running = false;

            DeviceSystem.DataBase.CachingEnabled = false;
        }

        /// <summary>
        /// Does nothing unless the supervising thread exists. It marks the progress as closing,
        /// performs the full stop, and then aborts that thread.
        /// </summary>
        public static void AbortLoggerThread()
        {
            if (DeviceSystem.LoggerThread == null)
                return;

            if (DeviceSystem.Progress != null)
                DeviceSystem.Progress.Closing = true;

            StopLoggerThread();
            DeviceSystem.LoggerThread.Abort();
        }

        /// <summary>
        /// With SingleDevice null, every enabled device is started and its ImportLoggerData is
        /// reset to false, and importData is not used. With a device given, only that device
        /// starts, and only if it is enabled, with ImportFiles set from importData.
        /// </summary>
        public static void StartLoggerThread(DeviceBase SingleDevice, bool importData)
        {
            // initialize database caching
            DeviceSystem.DataBase.CachingEnabled = false;
            DeviceSystem.DataBase.CachingEnabled = true;

            // handle wrong data
            DeviceTableCam.ThrowWrongData = !DeviceSystem.ServerSettings.IgnoreWrongData;
            DeviceTableAplus.ThrowWrongData = !DeviceSystem.ServerSettings.IgnoreWrongData;

            // configure all loggerthread
            foreach (DeviceBase dev in DeviceSystem.DeviceList)
            {
                // get server setting and assign exception delegate
                dev.LoggerThread.ServerMode = DeviceSystem.ServerSettings.ServerMode;
                dev.LoggerThread.StopOnError = DeviceSystem.ServerSettings.StopOnCommunicationError;
                dev.LoggerThread.RoundMeanIntervals = DeviceSystem.ServerSettings.RoundMeanIntervals;
                // A handler that is already set is kept.
                if (dev.LoggerThread.NotifyException == null)
                    dev.LoggerThread.NotifyException = new NotifyExceptionDelegate(NotifyException);

                // if loggerthread is enabled in settings
                if (dev.LoggerThread.Enabled)
                {
                    if (SingleDevice == null)
                    {
                        // The cast relies on NewDevice building a DeviceAplus for the APLUS type.
                        // Unless it is importing, the device gets a new FtpLoggerFiles, labelled
                        // with its description, for each run.
                        if (dev.DeviceInfo.DeviceId == DeviceTypeEnum.APLUS)
                        {
                            DeviceAplus ap = (DeviceAplus)dev;
                            if (ap.ImportLoggerData == false)
                            {
                                ap.LogFiles = new FtpLoggerFiles();
                                ap.LogFiles.DeviceDescription = ap.DeviceInfo.DeviceDescription;
                            }
                        }

                        dev.LoggerThreadIsAborting = false;
                        dev.FirstAccess = true;
                        dev.ImportLoggerData = false;
                        // start logger thread
                        dev.LoggerThread.StartLoggerThread();
                        dev.DeviceMenu.CheckLoggerReadMenuItems();
                    }
                    // force manual startup after parameterization
                    else if (dev == SingleDevice)
                    {
                        if (dev.DeviceInfo.DeviceId == DeviceTypeEnum.APLUS)
                        {
                            DeviceAplus ap = (DeviceAplus)dev;
                            if (ap.ImportLoggerData == false)
                            {
                                ap.LogFiles = new FtpLoggerFiles();
                                ap.LogFiles.DeviceDescription = ap.DeviceInfo.DeviceDescription;
                            }
                        }

                        dev.LoggerThreadIsAborting = false;
                        dev.FirstAccess = true;
                        dev.LoggerThread.ImportFiles = importData;
                        dev.LoggerThread.StartLoggerThread();
                        dev.DeviceMenu.CheckLoggerReadMenuItems();
                    }
                }
            }

            // Set once the loggers run, so the supervising thread's first pass does not find them
            // all stopped before they start and report the read as ended.
            ThreadRunning = true;

            if (DeviceSystem.Progress != null)
            {
                //
                // Values in %
                //
                DeviceSystem.Progress.Value = 0;
                DeviceSystem.Progress.Running = true;
            }

            // SingleDevice is stored before Start so the settings hold it when the run begins.
            DeviceSystem.ServerSettings.SingleDevice = SingleDevice;
            DeviceSystem.ServerSettings.Start();
        }

        /// <summary>
        /// Runs forever and keeps a copy of three settings. When any of them differs, the new
        /// values are copied to every device's logger on the same pass.
        /// </summary>
        public static void LoggerThreadFunction()
        {
            ServerReadMode oldServerReadMode = DeviceSystem.ServerSettings.ServerMode;
            bool oldRoundMeanIntervals = DeviceSystem.ServerSettings.RoundMeanIntervals;
            bool oldStopOnCommunicationError = DeviceSystem.ServerSettings.StopOnCommunicationError;
            bool settingsChanged = false;
            bool running = false;
            while (true)
            {
                // check if server settings are changed
                if (ThreadRunning)
                {
                    if (oldServerReadMode != DeviceSystem.ServerSettings.ServerMode ||
                        oldStopOnCommunicationError != DeviceSystem.ServerSettings.StopOnCommunicationError ||
                        oldRoundMeanIntervals != DeviceSystem.ServerSettings.RoundMeanIntervals)
                    {
                        oldServerReadMode = DeviceSystem.ServerSettings.ServerMode;
                        oldStopOnCommunicationError = DeviceSystem.ServerSettings.StopOnCommunicationError;
                        oldRoundMeanIntervals = DeviceSystem.ServerSettings.RoundMeanIntervals;
                        settingsChanged = true;
                    }

                    // Progress is the minimum over all devices, starting from 100; for example,
                    // devices at 40 and 75 show 40. An empty list gives 100 and counts as stopped.
                    Double progress = 100;
                    bool stoped = true;
                    bool enabled = false;
                    // for each device
                    foreach (DeviceBase dev in DeviceSystem.DeviceList)
                    {
                        // server settings has changed reload stopped logger thread settings
                        if (settingsChanged == true)
                        {
                            dev.LoggerThread.ServerMode = oldServerReadMode;
                            dev.LoggerThread.StopOnError = oldStopOnCommunicationError;
                            dev.LoggerThread.RoundMeanIntervals = oldRoundMeanIntervals;
                        }

                        if (dev.LoggerThread.IsRunning)
                            stoped = false;

                        if (dev.LoggerThread.Enabled)
                            enabled = true;

                        dev.DeviceMenu.SetLoggerPercentValue(dev.LoggerThread.ProgressPercent);
                        if (!dev.LoggerThread.IsRunning)
                            dev.DeviceMenu.CheckLoggerReadMenuItems();
                        if (progress > dev.LoggerThread.ProgressPercent)
                            progress = dev.LoggerThread.ProgressPercent;

                        // if user closes application
                        if (ThreadRunning == false)
                            break;
                    }

                    // reset server setting changed flag
                    settingsChanged = false;

                    DeviceSystem.Progress.Value = progress;
                    DeviceSystem.Progress.Running = !stoped;
                    // running actually holds the previous pass's stopped value, so NotifyStopped
                    // fires only on a change: after a false pass, a true pass calls
                    // NotifyStopped(true) once.
                    if (((running != stoped) && (NotifyStopped != null)))
                        NotifyStopped(stoped);
                    running = stoped;

                    // if we have completed all measuring values
                    if (stoped)
                    {
                        // and if we are enabled to wait for cyclic start next time
                        if (enabled)
                        {
                            // CalcNextCycleTime is repeated until the next cycle time is in the
                            // future, so missed cycles are skipped and not run back to back. The
                            // wait then sleeps in 5-second steps, so a start can come up to about
                            // 5 s late. After that, every enabled device is started again.
                            if (oldServerReadMode == ServerReadMode.PERIODICALLY)
                            {
                                // re-calculate next cycle starttime
                                while (DeviceSystem.ServerSettings.NextCycleTime <= DateTime.Now)
                                    DeviceSystem.ServerSettings.CalcNextCycleTime();

                                // show next start time in the statusbar
                                DeviceSystem.Progress.Running = true;
                                DeviceSystem.Progress.Value = 0;
                                DeviceSystem.Progress.StatusMessage = DeviceSystem.ServerSettings.NextCycleTime.ToString();

                                // and wait for next start
                                while (DeviceSystem.ServerSettings.NextCycleTime > DateTime.Now)
                                    Thread.Sleep(5000);

                                DeviceSystem.Progress.StatusMessage = "...";

                                // start reading from device
                                SystemLoggerThread.StartLoggerThread(null, false);
                            }
                        }
                    }
                }

                // The error status is refreshed every 500 ms even while ThreadRunning is false.
                Thread.Sleep(500);
                ShowErrorStatus();
            }
        }
    }
}
