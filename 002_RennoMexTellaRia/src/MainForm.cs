/*
 * Sets up and runs the application's main MDI window for device communication, logger reading and
 * database access. The constructor wires static notification hooks, builds the controls, loads the
 * database settings and creates the database, bus system and device system in that order. Any
 * exception there is kept in StartupException, and the Load, FormClosing and timer handlers check
 * it before doing their work. After the window is first shown it stays disabled while cviCounter
 * counts down on timer ticks; the logger thread starts partway through that countdown, and the
 * database schema update runs on its own later countdown. Menu handlers then call DeviceSystem,
 * MainUtils and the database, mostly on the UI thread, while logger and interface callbacks are
 * marshalled back onto it.
 */
#region USING -----------------------------------------

using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using RennoMex.Analyzer;
using RennoMex.AlsaRa;
using RennoMex.FenneVan;

using RennoMex.CommonLib;
using RennoMex.Data;
using RennoMex.Device;

using RennoMex.Interface;
using RennoMex.Language;
using RennoMex.Startup;

using RennoMex.DebugLib;
#endregion USING

namespace RennoMex.TellaRia
{
    public partial class MainForm : MdiParent
    {
        #region members ---------------------------------

        /// <summary>
        /// Path of the database settings XML file, taken from AnalyzerPath in the constructor; it
        /// is read at startup and written back in MainForm_FormClosing.
        /// </summary>
        string DbaseSettingFile;
        /// <summary>
        /// Startup info window: created with true in the constructor and started in MainFormLoad,
        /// and replaced with a false instance when the program information item is clicked.
        /// </summary>
        StartupForm StartInfo;
        /// <summary>
        /// Held only so the DragDrop helper created for this form stays referenced for the form's
        /// lifetime.
        /// </summary>
        DragDrop MainDragDrop;

        /// <summary>
        /// Device resolved from the tree node last right-clicked or deleted; both tree handlers
        /// overwrite it before using it.
        /// </summary>
        DeviceBase actualdevice = null;
        DeviceSystem devicesystem;
        /// <summary>
        /// Settings object handed to the DataBase constructor; DataBaseSettingsChanged and the
        /// load/save menu items work on this same instance.
        /// </summary>
        DataBaseSettings databasesettings;
        DataBase database;

        /// <summary>
        /// Win32 id of the thread that built the form, written to the debug log next to the bus
        /// thread id.
        /// </summary>
        int ApplicationThreadID;

        /// <summary>
        /// Shared countdown: timer1_Tick and cvitimer1_Tick both decrement it, and the window is
        /// re-enabled only once it reaches 0.
        /// </summary>
        int cviCounter = 10;           // Intitialisation Counter

        /// <summary>
        /// Guard so the logger thread is started only on the first qualifying tick, even though
        /// timer1_Tick keeps firing.
        /// </summary>
        bool loggerThreadStarted = false;  // Logger thread started once by timer1_Tick

        /// <summary>
        /// Ticks of timerUpdateDataBase left before the schema update runs; at the default 100 ms
        /// interval, 30 ticks is about three seconds.
        /// </summary>
        int timerCounterUpdateDatabase = 30;  // Wait till ildc settings form is shown

        /// <summary>
        /// Measures the whole logger run for ShowPerformanceAnalyzer; reset and continued when a
        /// run starts, stopped when it ends.
        /// </summary>
        StopWatch LoggerWatch = new StopWatch();

        /// <summary>
        /// Set when the constructor fails; MainFormLoad then shows its message and closes,
        /// FormClosing skips cleanup and timer1_Tick does nothing.
        /// </summary>
        Exception StartupException = null;

        #endregion members

        #region Eventhandler ----------------------------
        /// <summary>
        /// Start Program
        /// </summary>
        /// 
        public MainForm()
        {
            //=====================
            //Always First Actions
            //=====================

            // Static Init Necessary for Notification Messages
            try
            {
                // These static hooks go in before InitializeComponent, so notifications raised
                // during the rest of construction already find this form.
                DeviceMenu.ParentForm = this; // Für Settings
                SystemLoggerThread.MainForm = this;
                SystemLoggerThread.NotifyStopped = NotifyLoggerStopped;
                SystemLoggerThread.Init();

                // Logged at DebugMin so the start and version lines show even at the lowest debug
                // level; the step markers below use DebugMax.
                DebugInfo.AppendDebugInfo("TellaRia gestartet\r\n", CommonLib.DebugLevelType.DebugMin);
                DebugInfo.AppendDebugInfo("Version: " + SvnClass.FullVersion + "\r\n", CommonLib.DebugLevelType.DebugMin);

                // Channel events for entire application.
                Communication.InterfaceStatusChanged += new InterfaceStatusChangedHandler(Communication_InterfaceStatusChanged);


                // MainUtils receives the form before anything reads MainUtils.applicationSettings
                // (SetTimeZone and the language setup below).
                MainUtils.InitMainUtils(this);

                // Path to save DB-Settings
                DbaseSettingFile = AnalyzerPath.DatabaseSettingFile;

                //=============
                //Form Objects
                //=============

                DebugInfo.AppendDebugInfo("InitializeComponent()...\r\n", CommonLib.DebugLevelType.DebugMax);
                // Creates every designer control; no statement that touches progress, treeView1,
                // tabControl1 or the menu items may come before this.
                InitializeComponent();

                // Welche Size hat die Progressbar
                progress.AutoSize = false;
                progress.Text = "AAAAAAAAAAAAAAAAAAAAAAAAAAAAAA";

                // Runs after the controls exist, so it can report through the form's UI.
                MainUtils.CheckProjectFiles();

                Thread.CurrentThread.Name = "TellaRia";
                DebugInfo.AppendDebugInfo("...InitializeComponent()\r\n", CommonLib.DebugLevelType.DebugMax);

                // The designer leaves ParentForm null; the tree needs the form as its owner once
                // it is running.
                treeView1.ParentForm = this;
                // Hands the tab strip to the MdiParent base, which
                // tabControl1_SelectedIndexChanged then matches against each child's TabPag.
                Tabcontrol = tabControl1;

                DebugInfo.AppendDebugInfo("Sprache...\r\n", CommonLib.DebugLevelType.DebugMax);
                // The language controller is created before the startup form and the device
                // system, and its callback relabels the menus whenever the language changes.
                MainUtils.LanguageControl = new Sprache(this);
                MainUtils.LanguageControl.InstallLanguageChangedCallback(LanguageChangedCallBack);

                DebugInfo.AppendDebugInfo("Startup...\r\n", CommonLib.DebugLevelType.DebugMax);
                // true marks the startup display; the form is only created here and is started
                // later in MainFormLoad.
                StartInfo = new StartupForm(this, true);
                DebugInfo.AppendDebugInfo("SetTimeZone...\r\n", CommonLib.DebugLevelType.DebugMax);
                // Puts the menu checkmarks and TimeZoneClass in line with the saved time zone
                // before any data is shown.
                SetTimeZone(MainUtils.applicationSettings.TimeZone);

                DebugInfo.AppendDebugInfo("new DragDrop...\r\n", CommonLib.DebugLevelType.DebugMax);
                MainDragDrop = new DragDrop(this);

                DebugInfo.AppendDebugInfo("new BusSystem\r\n", CommonLib.DebugLevelType.DebugMax);
                // The bus system gets the UI thread so it can tell when a call comes from its own
                // worker thread.
                MainUtils.BusCommSystem = new BusSystem(this, Thread.CurrentThread);
                MainUtils.BusCommSystem.Busthread.ShowDebugMessage = DebugInfo.AppendDebugInfo;

                DebugInfo.AppendDebugInfo("Database Settings...\r\n", CommonLib.DebugLevelType.DebugMax);
                databasesettings = new DataBaseSettings();
                // Without a settings file the default path is used, and the settings are written
                // to DbaseSettingFile when the form closes, so the file exists on the next start.
                if (System.IO.File.Exists(DbaseSettingFile))
                    databasesettings.LoadXmlFile(DbaseSettingFile);
                else
                    databasesettings.SetDefaultPath();

                DebugInfo.AppendDebugInfo("new Database...\r\n", CommonLib.DebugLevelType.DebugMax);
                // Static event: every DataBaseSettingForm that raises it sends control to
                // DataBaseSettingsChanged on this form.
                DataBaseSettingForm.SettingsChangedNotification += new DataBaseSettingsChangedNotification(DataBaseSettingsChanged);
                // The database owns a reference to databasesettings, so later edits made through
                // that object reach the database.
                database = new DataBase(databasesettings, DeviceFactories.NewDeviceDataTable);
                // Runs before the DeviceSystem is created, so the device system starts with a
                // database already prepared by DataBaseFactory.
                DataBaseFactory.CreateFirstDataBase(database);

                DebugInfo.AppendDebugInfo("new DeviceSystem...\r\n", CommonLib.DebugLevelType.DebugMax);
                // The device system joins the database, the bus and treeView1; the static Progress
                // and ParentForm assignments below are shared by every DeviceSystem caller.
                devicesystem = new DeviceSystem(database, MainUtils.BusCommSystem, treeView1);

                DeviceSystem.Progress = progress;
                // Lets the progress bar write its status message into the ProgressInfo label next
                // to it.
                progress.Info = ProgressInfo;
                DeviceSystem.ParentForm = this;

                // Interface changes reported by the device system come back through
                // NotifyInterfaceChanged, which marshals them onto the UI thread.
                DeviceSystem.Notify_InterfaceChanged = NotifyInterfaceChanged;
                DebugInfo.AppendDebugInfo("...MainForm()\r\n", CommonLib.DebugLevelType.DebugMax);

                Cvi.InitUIForDLL();
                // Win32 thread id, not the managed one, so it can be compared with the bus thread
                // id logged next.
                ApplicationThreadID = ThreadUtility.CurrentWin32ThreadId;
                DebugInfo.AppendDebugInfo("CurrentThread ID=" + ApplicationThreadID.ToString(), DebugLevelType.DebugMax);
                DebugInfo.AppendDebugInfo("CommunicationThread ID=" + MainUtils.BusCommSystem.ThreadID.ToString(), DebugLevelType.DebugMax);
            }
            catch (System.Security.SecurityException se)
            {
                // Shows the stack trace but leaves StartupException null, so MainFormLoad and the
                // timers go on as after a normal start.
                MessageBox.Show(se.StackTrace, "Error Berechtigung");
            }
            catch (Exception e)
            {
                // Kept and not shown here, because the form has no window yet; MainFormLoad shows
                // it and closes the form.
                StartupException = e;
            }
        }

        /// <summary>
        /// Initialises the Progress bar shown when Database is updated.
        /// </summary>
        private void InitDatabaseProgressBar()
        {
            // Called on the UI thread just before a blocking schema update; Update() repaints the
            // status strip at once, since no message loop runs during the update.
            progress.StatusMessage = "Updating Database ... ";
            progress.Value = 0;
            progress.Running = true;
            progress.GetCurrentParent().Update();
        }

        /// <summary>
        /// Close Database update progress bar
        /// </summary>
        private void CloseDataBaseProgressBar()
        {
            // Fills the bar and stops it; the calls are paired around UpdateToNewestVersion in
            // both DataBaseSettingsChanged and timerUpdateDataBase_Tick.
            progress.StatusMessage = string.Empty;
            progress.Value = 100;
            progress.Running = false;
        }

        /// <summary>
        /// Callback, is called from hardware interface status.
        /// Saves StatusMessage and an exeption if exists.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Communication_InterfaceStatusChanged(object sender, InterfaceStatusEventArgs e)
        {

            // The as cast gives null when the sender is not an InterfaceExeption, and the explicit
            // cast keeps that null, so a status change with any other sender clears the stored
            // error.
            InterfaceExeption ie = sender as InterfaceExeption;
            // interfaceStatus_Click later reads the exception stored here; a null one means a
            // click shows nothing.
            interfaceStatus.OnStatus = e.InterfaceStatus;
            interfaceStatus.Exception = (ErrorExeption)ie;
        }

        /// <summary>
        /// Change in regional settings (Prg or Windows) 
        /// </summary>
        /// <param name="LangType"></param>
        void LanguageChangedCallBack(LanguageType LangType)
        {
            // Any exception stops the relabelling at the failing line, so later menu items keep
            // their old text, and the message is shown in a box.
            try
            {
                // Saving setting for language
                MainUtils.applicationSettings.LanguageType = Sprache.LanguageType;
                // Stores Sprache.LanguageType, not the LangType argument, so the saved value is
                // whatever the language controller holds at the time of the call.
                MainUtils.SaveSettings();

                // Interface Status Schrift   
                MainUtils.BusCommSystem.Interface.UpdateLanguage();

                // Device Language
                DeviceSystem.UpdateLanguage(LangType);

                // Set Language of open MDI Child'ren
                foreach (var childForm in MdiChildren)
                {
                    // Only children derived from MdiChild are relabelled; other MDI children are
                    // skipped.
                    MdiChild child = childForm as MdiChild;
                    if (child != null)
                        child.UpdateLanguage(LangType);
                }
                // Refreshes the window titles after all children have switched language.
                MdiChild.GetAllTitles();

                // Analyzer
                // --------
                analysisOfLoggerData.Text = Sprache.GetWord(LanguageIds.WORD_LOGGERANALYSIS);
                cmAnalyzeSettings.Text = Sprache.GetWord(LanguageIds.WORD_EDIT);

                // Programm
                // --------
                this.dateiToolStripMenuItem.Text = Sprache.GetWord(LanguageIds.WORD_FILE);
                this.programmBeendenToolStripMenuItem.Text = Sprache.GetWord(LanguageIds.WORD_QUITPROGRAM);

                // System
                // -------
                this.systemToolStripMenuItem.Text = Sprache.GetWord(LanguageIds.WORD_SYSTEM);
                this.cmNewSystem.Text = Sprache.GetWord(LanguageIds.WORD_NEW);
                this.cmSearchDevices.Text = Sprache.GetWord(LanguageIds.WORD_SEARCHDEVICES);
                this.cmAddDevice.Text = Sprache.GetWord(LanguageIds.WORD_ADDADEVICE);
                this.readSystemFromTheDatabaseToolStripMenuItem.Text = Sprache.GetWord(LanguageIds.WORD_READSYSTEM);
                this.cmReadAllLoggerData.Text = Sprache.GetWord(LanguageIds.WORD_READSALLDATA);
                this.cmStartReadLogger.Text = Sprache.GetWord(LanguageIds.WORD_START);
                this.cmStopreadLogger.Text = Sprache.GetWord(LanguageIds.WORD_STOP);

                // Database
                // -------

                this.dataBaseToolStripMenuItem.Text = Sprache.GetWord(LanguageIds.WORD_DATABASE);
                this.cmDbaseSettings.Text = Sprache.GetWord(LanguageIds.WORD_SETTING);
                this.cmDbaseSettingsEdit.Text = Sprache.GetWord(LanguageIds.WORD_EDIT);
                this.cmDbaseSettingsLoad.Text = Sprache.GetWord(LanguageIds.WORD_READFILE);
                this.cmDbaseSettingsSave.Text = Sprache.GetWord(LanguageIds.WORD_SAVEFILE);

                this.analysisOfLoggerData.Text = Sprache.GetWord(LanguageIds.WORD_LOGGERANALYSIS);
                this.cmAnalyzeSettings.Text = Sprache.GetWord(LanguageIds.WORD_EDIT);

                // Database Manipulation
                this.cmDbaseManipulation.Text = Sprache.GetWord(LanguageIds.WORD_DBMANIPULATION);
                this.cmDeleteDataBase.Text = Sprache.GetWord(LanguageIds.WORD_DELETE);

                // Fenster
                // -------

                this.windowToolStripMenuItem.Text = Sprache.GetWord(LanguageIds.WORD_WINDOW);
                this.cmWindowCascade.Text = Sprache.GetWord(LanguageIds.WORD_CASCADE);
                this.cmWindowHorizontal.Text = Sprache.GetWord(LanguageIds.WORD_HORIZONTAL);
                this.cmWindowVertical.Text = Sprache.GetWord(LanguageIds.WORD_VERTICAL);
                this.cmWindowMaximize.Text = Sprache.GetWord(LanguageIds.WORD_MAXIMIZE);
                this.cmWindowCloseAll.Text = Sprache.GetWord(LanguageIds.WORD_CLOSEALL);

                // Options
                // -------
                this.optionenToolStripMenuItem.Text = Sprache.GetWord(LanguageIds.WORD_OPT);
                this.cmInterface.Text = Sprache.GetWord(LanguageIds.WORD_INERFACE);
                this.settingsToolStripMenuItem.Text = Sprache.GetWord(LanguageIds.WORD_SETTING);

                this.dataServerToolStripMenuItem.Text = Sprache.GetWord(LanguageIds.WORD_DATASERVER);
                this.cmDataServerSettings.Text = Sprache.GetWord(LanguageIds.WORD_SETTING);

                this.timeZoneToolStripMenuItem.Text = Sprache.GetWord(LanguageIds.WORD_TIMEZONE);
                this.cmSetLocalTime.Text = Sprache.GetWord(LanguageIds.WORD_LOCAL);
                this.cmSetUTC.Text = Sprache.GetWord(LanguageIds.WORD_UTC);

                // Help
                // ----
                this.hilfeToolStripMenuItem.Text = Sprache.GetWord(LanguageIds.WORD_HELP);
                this.programminfoToolStripMenuItem.Text = Sprache.GetWord(LanguageIds.WORD_PROGRAMMINFO);
                this.contentsToolStripMenuItem.Text = Sprache.GetWord(LanguageIds.WORD_CONTENTS);

                // The APLUS item keeps a fixed label in every language.
                cmAddnewAplus.Text = "APLUS";

                mnuUserRights.Text = "User Rights";

                // The prefix stays in English and only the rest follows the language.
                menuImportAplusFiles.Text = "APLUS:" + Sprache.GetWord(LanguageIds.WORD_IMPORTFILES);

                mnuService.Text = Sprache.GetWord(LanguageIds.WORD_SERVICE);
                // Overwrites the fixed text set two lines above with the translated word.
                mnuUserRights.Text = Sprache.GetWord(LanguageIds.WORD_USERRIGHTS);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Interface checked Mark
        /// </summary>
        private void SetInterfaceChecked()
        {
            // Sets exactly one of the three interface checkmarks; a value outside these three
            // cases leaves all checkmarks as they were.
            switch (MainUtils.applicationSettings.Interface)
            {
                case InterfaceType.RS232:   // MODBUS
                    cmSetRS232.Checked = true;
                    cmSetUSB.Checked = false;
                    cmSetTCP.Checked = false;
                    break;
                case InterfaceType.USB:     // USB
                    cmSetRS232.Checked = false;
                    cmSetUSB.Checked = true;
                    cmSetTCP.Checked = false;
                    break;
                case InterfaceType.TCPIP: // TCP-IP
                    cmSetRS232.Checked = false;
                    cmSetUSB.Checked = false;
                    cmSetTCP.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// Notification from BusSystem
        /// </summary>
        /// <param name="IntType"></param>
        public void NotifyInterfaceChanged(InterfaceType IntType)
        {
            // Called from the device system, possibly on another thread; Invoke runs this same
            // method again on the UI thread and blocks the caller until it finishes, and the
            // return keeps the first pass from touching controls.
            if (this.InvokeRequired == true)
            {
                InterfaceChangedNotification myDelegate = new InterfaceChangedNotification(NotifyInterfaceChanged);
                object[] Param = new object[] { IntType };
                this.Invoke(myDelegate, Param);
                return;
            }
            // Store, check and save happen in this order so the saved settings match the checkmark
            // shown.
            MainUtils.applicationSettings.Interface = IntType;
            SetInterfaceChecked();
            MainUtils.SaveSettings();
        }

        private delegate void SystemNotificationDelegate(bool Running);

        /// <summary>
        /// Called from other thread
        /// </summary>
        /// <param name="stopped"></param>
        private void ThreadNotifyLoggerStopped(bool stopped)
        {
            // Only a true flag, meaning the logger thread has ended, re-enables the start item;
            // false changes nothing.
            if (stopped == true)  //Logger Thread has ended his work
            {
                cmStartReadLogger.Enabled = true;
            }
        }

        /// <summary>
        /// Notification from other thread
        /// </summary>
        /// <param name="stopped"></param>
        public void NotifyLoggerStopped(bool stopped)
        {
            // Always marshals via Invoke, even when already on the UI thread, and waits until
            // ThreadNotifyLoggerStopped has run.
            NotifyStopDelegate myDelegate = new NotifyStopDelegate(ThreadNotifyLoggerStopped);
            object[] param = { stopped };
            this.Invoke(myDelegate, param);
        }

        /// <summary>
        /// Change BusCommunication
        /// </summary>
        /// <param name="interfaceIndex"></param>
        private void ChangeInterface(int interfaceIndex)
        {
            try
            {
                // Offsets the menu index by one: the MODBUS item passes 0, which becomes enum
                // value 1, USB 1 becomes 2 and TCP/IP 2 becomes 3.
                InterfaceType iType = (InterfaceType)(interfaceIndex + 1);
                MainUtils.applicationSettings.Interface = iType;
                SetInterfaceChecked();
                // The setting and checkmark are updated before the switch; if the switch throws,
                // they already show the new type even though the device system may still use the
                // old one.
                DeviceSystem.ChangeInterface(iType, this);
                MainUtils.SaveSettings();
            }
            catch (InterfaceExeption e)
            {
                // Sets the message language before Message is read, so the text appears in the
                // user's chosen error language.
                e.Language = Sprache.ErrorLanguageId;
                MessageBox.Show(e.Message, "Error");
            }
            // Runs after both success and a caught interface error, so the settings of the
            // selected interface are always opened for editing.
            MainUtils.BusCommSystem.EditSettings();
        }

        /// <summary>
        /// Set ProgressBar
        /// </summary>
        /// <param name="percent"></param>
        private void SetPercent(float percent)
        {
            // Truncates toward zero: 42.9 becomes 42.
            progress.Value = (int)percent;
        }

        /// <summary>
        /// Update Timezone
        /// </summary>
        private void UpdateTimeZone()
        {
            // Passes the new setting on through MainUtils; callers set the zone and save settings
            // first.
            MainUtils.TimeZoneChangedCallBack();
        }

        /// <summary>
        /// Check for Change of DataBase
        /// </summary>
        /// <returns></returns>
        private bool DataBaseChangeConfirmed()
        {
            // Returns true in every case, so MainFormLoad never closes for this reason and
            // DataBaseSettingsChanged always goes on to update.
            return true;
        }

        /// <summary>
        /// Fills ResultTxt with the timing report when Running is false; when Running is true it
        /// resets every static stopwatch and restarts LoggerWatch for a new run.
        /// </summary>
        private void ShowPerformanceAnalyzer(TextBox ResultTxt, bool Running)
        {
            if (Running == false)
            {
                // Stopped first so the Total line and the part timings cover the same interval.
                LoggerWatch.Stop();
                TimeSpan temp = new TimeSpan(0);

                // Communication Write TimeSpan
                ResultTxt.Text = "Communication Write     : ";
                ResultTxt.Text += Communication.WriteWatch.ElapsedTimeSpan.ToString();
                ResultTxt.Text += "\r\n";

                // Communication Read TimeSpan
                ResultTxt.Text += "Communication Read      : ";
                ResultTxt.Text += Communication.ReadWatch.ElapsedTimeSpan.ToString();
                ResultTxt.Text += "\r\n";

                // Communication ReadLogger TimeSpan
                ResultTxt.Text += "Communication Readlogger: ";
                ResultTxt.Text += Communication.ReadLoggerWatch.ElapsedTimeSpan.ToString();
                ResultTxt.Text += "\r\n";

                // Database Read TimeSpan
                ResultTxt.Text += "Database Read           : ";
                ResultTxt.Text += DataBase.ReadWatch.ElapsedTimeSpan.ToString();
                ResultTxt.Text += "\r\n";

                // Database Write TimeSpan
                ResultTxt.Text += "Database Write          : ";
                ResultTxt.Text += DataBase.WriteWatch.ElapsedTimeSpan.ToString();
                ResultTxt.Text += "\r\n";

                // Database Exist TimeSpan
                ResultTxt.Text += "Database Exist          : ";
                ResultTxt.Text += DataBase.ExistWatch.ElapsedTimeSpan.ToString();
                ResultTxt.Text += "\r\n";

                // Database Get Max ID TimeSpan
                ResultTxt.Text += "Database Get Max ID     : ";
                ResultTxt.Text += DataBase.MaxIdWatch.ElapsedTimeSpan.ToString();
                ResultTxt.Text += "\r\n";

                // Database Read Last Row TimeSpan
                ResultTxt.Text += "Database Read Last Row  : ";
                ResultTxt.Text += DataBase.LastRowWatch.ElapsedTimeSpan.ToString();
                ResultTxt.Text += "\r\n";

                // Get Table Name TimeSpan
                ResultTxt.Text += "Table Name              : ";
                ResultTxt.Text += TableInfo.TableNameWatch.ElapsedTimeSpan.ToString();
                ResultTxt.Text += "\r\n";

                // Add all Database Timespans
                temp = new TimeSpan(0);
                temp = temp.Add(DataBase.ReadWatch.ElapsedTimeSpan);
                temp = temp.Add(DataBase.WriteWatch.ElapsedTimeSpan);
                temp = temp.Add(DataBase.ExistWatch.ElapsedTimeSpan);
                temp = temp.Add(DataBase.LastRowWatch.ElapsedTimeSpan);
                temp = temp.Add(TableInfo.TableNameWatch.ElapsedTimeSpan);
                ResultTxt.Text += "Database Total          : ";
                ResultTxt.Text += temp.ToString();
                ResultTxt.Text += "\r\n";

                // Status Icon Anzeige Interface
                ResultTxt.Text += "Status Icon             : ";
                ResultTxt.Text += InterfaceStatusToolStrip.StatusWatch.ElapsedTimeSpan.ToString();
                ResultTxt.Text += "\r\n";
                ResultTxt.Text += "Total                   : ";
                ResultTxt.Text += LoggerWatch.ElapsedTimeSpan.ToString();
                ResultTxt.Text += "\r\n";
            }
            else // Running
            {
                // The counters are static and shared across the application, so resetting them
                // here also clears timings that any other part of the code has gathered.
                Communication.WriteWatch.Reset();
                Communication.ReadWatch.Reset();
                Communication.ReadLoggerWatch.Reset();

                DataBase.ReadWatch.Reset();
                DataBase.WriteWatch.Reset();
                DataBase.ExistWatch.Reset();
                DataBase.MaxIdWatch.Reset();
                DataBase.LastRowWatch.Reset();

                InterfaceStatusToolStrip.StatusWatch.Reset();

                TableInfo.TableNameWatch.Reset();

                // Reset zeroes the watch and Continue then starts it, so the Total line measures
                // from this moment.
                LoggerWatch.Reset();
                ResultTxt.Text = "gestartet...";
                LoggerWatch.Continue();
            }
        }

        /// <summary>
        /// Sets the TimeZone and Update the Checkmark to Global Menu
        /// </summary>
        /// <param name="Zone"></param>
        private void SetTimeZone(TimeZoneType Zone)
        {
            DebugInfo.AppendDebugInfo("TimeZoneClass.TimeZoneSetting = Zone...\r\n", DebugLevelType.DebugMax);
            // The new zone takes effect here; the checkmarks below only show it.
            TimeZoneClass.TimeZoneSetting = Zone;
            // Any value other than Utc counts as local time for the checkmarks.
            if (Zone == TimeZoneType.Utc)
            {
                this.cmSetLocalTime.Checked = false;
                this.cmSetUTC.Checked = true;

            }
            else
            {
                this.cmSetLocalTime.Checked = true;
                this.cmSetUTC.Checked = false;
            }
            DebugInfo.AppendDebugInfo(" MainUtils.GlobalSettings.TimeZone = Zone...\r\n", DebugLevelType.DebugMax);
            // Only updates the settings in memory; the menu handlers call MainUtils.SaveSettings
            // afterwards, while the constructor call does not save.
            MainUtils.applicationSettings.TimeZone = Zone;
        }

        /// <summary>
        /// DataBaseSettings were changed
        /// </summary>
        /// <param name="NewSettings"></param>
        private void DataBaseSettingsChanged(DataBaseSettings NewSettings)
        {
            // The NewSettings argument is not read; the work uses the shared databasesettings and
            // database instances.
            if (DataBaseChangeConfirmed())
            {
                // For an Access provider the data source is a file, which is created when missing
                // so the update below has a database to work on.
                if (database.ProviderType == ProviderTypeEnum.Access)
                {
                    string test = databasesettings.DataSource;
                    if (!File.Exists(test))
                        DataBaseFactory.CreateDataBase(test, database);
                }

                InitDatabaseProgressBar();

                // Do not use new Database...
                database.UpdateToNewestVersion(new EventHandler(ShowPercent));
                CloseDataBaseProgressBar();
            }
        }

        /// <summary>
        /// Event ShowPercent for Progress Bar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowPercent(object sender, EventArgs e)
        {
            // The update passes its percentage as a boxed double in sender; any other sender type
            // makes this cast throw.
            double percent = (double)sender;
            // Value is a double on a 0 to 100 scale, as set in the designer.
            this.progress.Value = percent;
        }

        /// <summary>
        /// The form stays disabled from its first display until the timers' count runs out.
        /// Disabled before it is shown, Mono's window would never take mouse input again.
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            this.Enabled = false;
        }

        /// <summary>
        /// Main Winodw FormLoad event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainFormLoad(object sender, EventArgs e)
        {
            // The constructor failed, so its exception is shown and the form closes before Load
            // touches objects that may be null.
            if (StartupException != null)
            {
                MessageBox.Show(StartupException.Message, "Error");
                this.Close();
                return;
            }

            // Needed for AnalyzeSetting
            AnalyzeUtils.ParentForm = this;

            // DataBaseChangeConfirmed returns true, so this branch is not taken.
            if (!DataBaseChangeConfirmed())     // Check for database
            {
                this.Close();
                return;
            }

            // ThreadID enregistern für Exceptiondialog
            // (von woher wurde die Exception generiert)
            int mainThreadId = ThreadUtility.CurrentWin32ThreadId;

            // Update to Registry
            ThreadRegistry threadReg = new ThreadRegistry(mainThreadId, "AppThread");
            // Records the UI thread id so the exception dialog can name which thread an error came
            // from.
            threadReg.SaveToRegistry();

            DebugInfo.AppendDebugInfo("MainFormLoad...\r\n", DebugLevelType.DebugMax);
            try
            {
                // Start Timer for updating Database at the end, after loading Settings
                timerUpdateDataBase.Enabled = true;

                StartInfo.Start();

                // Settings are loaded before the checkmark and the interface opening below, which
                // both read them.
                MainUtils.LoadSettings(interfaceStatus, LanguageChangedCallBack);
                SetInterfaceChecked();
                MainUtils.OpenInterface();

                // AFTER Settings Load!
                // Run Language dependent options
                LanguageChangedCallBack(Sprache.LanguageType);

                DebugInfo.AppendDebugInfo("LoggerThread ID=" + DeviceSystem.LoggerThreadID.ToString(), DebugLevelType.DebugMax);
            }
            catch (Exception gsException)
            {
                // An error in any step of the settings block skips the steps after it, but the
                // form stays open.
                MessageBox.Show(gsException.Message, "Error");
                DebugInfo.AppendDebugInfo("Error Load Settings\r\n", DebugLevelType.DebugMax);
            }

            DebugInfo.AppendDebugInfo("...InitUIForDLL()\r\n", DebugLevelType.DebugMax);
        }

        /// <summary>
        /// Main Winodw Timer event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cvitimer1_Tick(object sender, EventArgs e)
        {
            // Counts down cviCounter, then waits while Cvi is running before handing over to
            // cviEventHandler.
            if (cviCounter > 0)
            {
                cviCounter--;
            }
            else
            {
                if (Cvi.IsRunning == true)
                {
                    // The timer stays enabled, so the check repeats on the next tick until Cvi
                    // stops.
                    return; // run next circle
                }
                this.Enabled = true;
                DebugInfo.AppendDebugInfo("cvitimer1\r\n", DebugLevelType.DebugMax);
                // Switches over: this timer stops and cviEventHandler carries on the periodic
                // work.
                cvitimer1.Enabled = false;
                cviEventHandler.Enabled = true;
            }
        }

        /// <summary>
        /// Main Window closed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // After a failed startup the objects used below may not exist, so cleanup is skipped.
            if (StartupException != null)
            {
                return;
            }

            this.Cursor = Cursors.WaitCursor;
            // The thread list saved in MainFormLoad is removed before the threads themselves are
            // stopped.
            ThreadRegistry.RemoveThreadListFromRegistry();
            DeviceSystem.ClearDevicelist();

            // Kill Logger thread if any
            SystemLoggerThread.AbortLoggerThread();
            MainUtils.BusCommSystem.AbortThread();
            // A failed save is ignored so that closing can finish.
            try
            {
                // Save Settings
                databasesettings.SaveXmlFile(DbaseSettingFile);
            }
            catch (Exception)
            {
            }
            this.Cursor = Cursors.Default;
        }


        /// <summary>
        /// Check DataBaseSettingForm first instance to be opened
        /// </summary>
        /// <param name="asmFactory"></param>
        private void EditSettings(MySqlAssemblyFactory asmFactory)
        {
            // Only one settings form exists at a time: an open one is brought to the front, and
            // asmFactory is used only when a new form is created.
            if (DataBaseSettingForm.FirstInstance != null)
            {
                DataBaseSettingForm.FirstInstance.Show();
                DataBaseSettingForm.FirstInstance.Activate();
                return;
            }
            DataBaseSettingForm setBox = new DataBaseSettingForm(this, database.DataBaseSettings, asmFactory);
            setBox.Show();
        }


        // Ein Click auf ein Tabulator(tabControl1) setzt den Focus zum MDIChild

        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selects every MdiChild whose TabPag is the selected tab; children of other types are
            // ignored.
            foreach (var childForm in MdiChildren)
            {
                MdiChild child = childForm as MdiChild;
                // A child still in MdiChildInit has no tab page yet: Mono raises this event when
                // that child's page is added.
                if (child != null)
                    if (child.TabPag == tabControl1.SelectedTab)
                    {
                        child.Select();
                    }
            }
        }

        /// <summary>
        /// Right mouse click on a device shows its device menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeView1_MouseClick(object sender, MouseEventArgs e)
        {
            // Only the right button opens a device menu; left clicks are handled by
            // treeView1_Click.
            if (e.Button != MouseButtons.Right)
            {
                return;
            }

            TreeView tree = (TreeView)sender;
            // Nodes are found at the click point, and the node is selected first, so the highlight
            // matches the menu shown.
            TreeNode node = tree.GetNodeAt(e.X, e.Y);
            if (node == null)
            {
                return;
            }
            tree.SelectedNode = node;

            // Every node Tag is expected to hold a DeviceInfo; a Tag of any other type makes this
            // cast throw.
            DeviceInfo devInfo = (DeviceInfo)node.Tag;
            actualdevice = DeviceSystem.GetDevice(devInfo);
            if (actualdevice == null)
            {
                return;
            }

            // Devices with this option get no menu
            if (actualdevice.DeviceInfo.DeviceOption == DeviceOptionEnum.Isolated)
            {
                return;
            }

            // Converts tree coordinates to form coordinates by adding the tree's offset, since the
            // menu is shown relative to this form. Example: a click at (20, 30) in a tree at (0,
            // 49) opens at (20, 79).
            Point menuPosition = new Point(e.X + tree.Left, e.Y + tree.Top);
            actualdevice.DeviceMenu.ShowMenu(this, menuPosition);
        }

        /// <summary>
        /// Delete key removes the selected device
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeView1_KeyDown(object sender, KeyEventArgs e)
        {
            // Only the Delete key removes a device; all other keys pass through unchanged.
            if (e.KeyCode != Keys.Delete)
            {
                return;
            }

            TreeView tree = (TreeView)sender;
            TreeNode node = tree.SelectedNode;
            if (node == null)
            {
                return;
            }

            DeviceInfo devInfo = (DeviceInfo)node.Tag;
            actualdevice = DeviceSystem.GetDevice(devInfo);
            // A node with no matching device is left as it is.
            if (actualdevice != null)
            {
                this.Cursor = Cursors.WaitCursor;
                DeviceSystem.RemoveDevice(actualdevice);
                this.Cursor = Cursors.Default;
            }
        }

        private void treeView1_Click(object sender, EventArgs e)
        {
            // Any plain click on the tree closes the context menu.
            contextMenuStrip1.Close();
        }

        private void MainForm_DragDrop(object sender, DragEventArgs e)
        {
            // Dropped data is passed on to MainUtils as it stands.
            MainUtils.GetDragPicture(e);
        }

        /// <summary>
        /// Start of the logger thread and enabling of the main window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Runs on cviEventHandler, which the designer enables from the start; after a failed
            // startup every tick returns at once.
            if (StartupException != null)
            {
                return;
            }

            // The logger thread is started once, on the first tick where the shared counter is 5
            // or less. That happens after at least five ticks have passed since startup.
            if (!loggerThreadStarted && cviCounter <= 5)
            {
                // The flag is set before Start, so a failing start is not tried again on later
                // ticks; the error is only shown.
                loggerThreadStarted = true;
                try
                {
                    // The logger thread may not exist; in that case nothing starts and the flag
                    // still stays set.
                    if (DeviceSystem.LoggerThread != null)
                        DeviceSystem.LoggerThread.Start();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Error");
                }
            }

            // While the shared counter is above zero, each tick only decrements it. Example:
            // starting at 10, the logger starts on the tick that sees 5, and the window is enabled
            // on the first tick that sees 0.
            if (cviCounter > 0)
            {
                cviCounter--;
                return;
            }

            // Once the count has reached 0, every later tick re-enables the window and runs the
            // active Cvi panel again.
            this.Enabled = true;
            Cvi.RunActivePanel();
        }

        /// <summary>
        /// Click on the interface status shows the last interface error
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void interfaceStatus_Click(object sender, EventArgs e)
        {
            if (interfaceStatus.Exception != null)
            {
                // Sets the language before reading Message, as in ChangeInterface.
                interfaceStatus.Exception.Language = Sprache.ErrorLanguageId;
                MessageBox.Show(interfaceStatus.Exception.Message, "Error");
            }
        }

        /// <summary>
        /// Updates the database once the counter has run down
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timerUpdateDataBase_Tick(object sender, EventArgs e)
        {
            // Without a provider the tick returns before the countdown, so the countdown does not
            // start until a provider is set.
            if (database.ProviderType == ProviderTypeEnum.None)
            {
                return;
            }

            if (timerCounterUpdateDatabase > 0)
            {
                timerCounterUpdateDatabase--;
                // At zero the timer is stopped before the long update begins, so no further tick
                // can start a second update.
                if (timerCounterUpdateDatabase == 0)
                {
                    timerUpdateDataBase.Enabled = false;
                    InitDatabaseProgressBar();
                    database.UpdateToNewestVersion(new EventHandler(ShowPercent));
                    CloseDataBaseProgressBar();
                }
            }
        }

        private void systemToolStripMenuItem_DropDownOpened(object sender, EventArgs e)
        {
            // Checked each time the menu opens, so the item follows the current database contents.
            bool isEmpty = database.IsEmpty();
            readSystemFromTheDatabaseToolStripMenuItem.Enabled = !isEmpty;
        }

        private void dataBaseToolStripMenuItem_DropDownOpened(object sender, EventArgs e)
        {
            bool isEmpty = database.IsEmpty();
            // An empty database disables analysis and manipulation, since there is no logger data
            // to act on.
            analysisOfLoggerData.Enabled = !isEmpty;
            cmDbaseManipulation.Enabled = !isEmpty;
        }
        #endregion EventHandler

        #region Draw -------------------------------------
        /// <summary>
        /// DrawBackground
        /// 
        /// Ubergabe einer Grafik was Hintergrund werden soll.
        /// 
        /// </summary>
        /// <param name="g"></param>
        protected override void DrawBackground(Graphics g)
        {
            // The base class can draw before InitializeComponent has created the splitter; until
            // then nothing is drawn.
            if (splitter1 == null)
            {
                return;
            }
            Rectangle bounds = this.ClientRectangle;
            int x = bounds.Left;
            // The width is the client width minus the splitter's left edge, starting at x = 0.
            // Example: client 925 and splitter at 279 give an image 646 wide.
            int width = bounds.Width - splitter1.Left;
            int y = bounds.Top;
            int height = bounds.Height;
            Rectangle rnew = new Rectangle(x, y, width, height);
            g.DrawImage(this.BackgroundImage, rnew);
        }
        #endregion Draw -------------------------------------

        #region ToolStrip --------------------------------

        private void splitter1_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // Repaints the form and its children, since DrawBackground depends on where the
            // splitter sits.
            this.Invalidate(true);
        }

        private void menuImportAplusFiles_Click(object sender, EventArgs e)
        {
            // Reuses an existing APLUS device or adds one, so the import always has a device to
            // run on.
            DeviceBase device = DeviceSystem.AddNewDeviceIfNotExisting(DeviceTypeEnum.APLUS);
            device.ImportLoggerFiles();
        }

        private void ProgrammBeendenToolStripMenuItemClick(object sender, EventArgs e)
        {
            this.Close();
        }

        #region Menu System ------------------------------

        private void cmNewSystem_Click(object sender, EventArgs e)
        {
            // A new system just empties the device list; nothing is written to the database.
            DeviceSystem.ClearDevicelist();
        }

        private void cmSearchDevices_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                // A search can take long, so a wait cursor shows; finally restores the cursor even
                // when an error other than an InterfaceExeption is thrown.
                DeviceSystem.SearchDevices();
            }
            catch (InterfaceExeption ie)
            {
                ie.Language = Sprache.ErrorLanguageId;
                // ToString includes the stack trace, unlike the Message shown in the other error
                // boxes.
                MessageBox.Show(ie.ToString());
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void cmAddnewCam_Click(object sender, EventArgs e)
        {
            DeviceSystem.AddNewDevice(DeviceTypeEnum.CAM);
        }

        private void cmAddnewAplus_Click(object sender, EventArgs e)
        {
            DeviceSystem.AddNewDevice(DeviceTypeEnum.APLUS);
        }

        private void readSystemFromTheDatabaseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The current list is cleared first so devices from the database do not add to the
            // ones already shown.
            DeviceSystem.ClearDevicelist();
            // Instances aus Database holen
            MainUtils.BusCommSystem.DeviceInfoList = AnalyzeUtils.GetDeviceListFromDataBase(database);

            foreach (DeviceInfo devInfo in MainUtils.BusCommSystem.DeviceInfoList.DeviceList)
                DeviceSystem.AddNewDevice(devInfo, true);

            // Tree items are built once after all devices have been added.
            if (treeView1 != null)
                DeviceSystem.CreateThreadTreeViewItems(treeView1);
        }

        private void cmStartReadLogger_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;

            // Start stays disabled while loggers run; it is enabled again by the stop item or by
            // NotifyLoggerStopped(true).
            cmStartReadLogger.Enabled = false;

            // All loggers are enabled before the thread starts, so the first pass already reads
            // every device.
            SystemLoggerThread.EnableAllLoggers(true);
            SystemLoggerThread.StartLoggerThread(null, false);

            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Stop ReadAll LOgger
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmStopreadLogger_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;

            // Loggers are disabled before the thread is stopped, so no new read begins meanwhile.
            SystemLoggerThread.EnableAllLoggers(false);
            SystemLoggerThread.StopLoggerThread();
            cmStartReadLogger.Enabled = true;

            this.Cursor = Cursors.Default;
        }

        #endregion Menu System

        #region Menu Database ----------------------------
        /// <summary>
        /// DBase Edit
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmDbaseSettingsEdit_Click(object sender, EventArgs e)
        {
            // Passes the database's own assembly factory to the settings form.
            EditSettings(database.AssemblyFactory);
        }

        /// <summary>
        /// DBase Load from file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmDbaseSettingsLoad_Click(object sender, EventArgs e)
        {
            string pathName = MainUtils.SelecXmlOpenFile(string.Empty);
            // A null path means no file was chosen, and the settings stay as they were.
            if (pathName != null)
            {
                // Loads into the shared settings object; the file is not applied to the database
                // until DataBaseSettingsChanged runs.
                databasesettings.LoadXmlFile(pathName);
            }
        }

        /// <summary>
        /// DBase Save to file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmDbaseSettingsSave_Click(object sender, EventArgs e)
        {
            string pathName = MainUtils.SelecXmlSaveFile(string.Empty);
            if (pathName != null)
            {
                databasesettings.SaveXmlFile(pathName);
            }
        }

        /// <summary>
        /// Data Base Analysis for Meters
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmEditMeterAnalysis_Click(object sender, EventArgs e)
        {
            // Opens a non-modal editor for the meter parameter group on the current database.
            EditMetersForm EditBox = new EditMetersForm(this.database, this, Data.ParameterGroupEnum.METERS);
            EditBox.Show();
        }
        #endregion Menu Database

        #region Menu Data Basic Manipulation -------------
        private void cmDeleteDataBase_Click(object sender, EventArgs e)
        {
            TableInfo tInfo = new TableInfo();
            // Describes the whole LOG data for the form below to work on.
            tInfo.EveryThing = true;
            tInfo.ParameterType = DatenTypeEnum.LOG;

            RootInfoForm frmInfo = new RootInfoForm(tInfo, this.database, this);
            // Show returns at once, so the notification below goes to all devices when the form
            // opens, not after the user acts in it.
            frmInfo.Show();

            DeviceSystem.LoggerDataNotifyAllDevices();

        }
        #endregion Menu Data Basic Manipulation

        #region Menu Window ------------------------------
        // Tileing
        private void cmWindowCascade_Click(object sender, EventArgs e)
        {
            // The three layout items pass straight on to the built-in MDI layout.
            this.LayoutMdi(MdiLayout.Cascade);
        }

        private void cmWindowHorizontal_Click(object sender, EventArgs e)
        {
            this.LayoutMdi(MdiLayout.TileHorizontal);
        }

        private void cmWindowVertical_Click(object sender, EventArgs e)
        {
            this.LayoutMdi(MdiLayout.TileVertical);
        }

        private void cmWindowMaximize_Click(object sender, EventArgs e)
        {
            // Only MdiChild windows are maximized or closed; other children are left as they are.
            foreach (var childForm in MdiChildren)
            {
                MdiChild child = childForm as MdiChild;
                if (child != null)
                    child.WindowState = FormWindowState.Maximized;
            }
        }

        private void cmWindowCloseAll_Click(object sender, EventArgs e)
        {
            foreach (var childForm in MdiChildren)
            {
                // Iterates a copy of MdiChildren, so closing children while looping does not
                // disturb the loop.
                MdiChild child = childForm as MdiChild;
                if (child != null)
                    child.Close();
            }
        }
        #endregion Menu Window

        #region Menu Options -----------------------------

        /// <summary>
        /// BusCommSettings...
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void settingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // History notwendig wenn Testanlage, muss History löschen
            if (MainUtils.BusCommSystem.InterfaceType == InterfaceType.TCPIP)
            {
                DeviceSystem.ClearDevicelist();
            }

            MainUtils.BusCommSystem.EditSettings();
        }

        private void cmSetRS232_Click(object sender, EventArgs e)
        {
            // Indexes 0, 1 and 2 become the interface types through the offset in ChangeInterface.
            this.ChangeInterface(0);
        }

        private void cmSetUSB_Click(object sender, EventArgs e)
        {
            this.ChangeInterface(1);
        }

        private void cmSetTCP_Click(object sender, EventArgs e)
        {
            // Only the switch to TCP/IP clears the device list first, matching
            // settingsToolStripMenuItem_Click.
            DeviceSystem.ClearDevicelist();
            this.ChangeInterface(2);
        }

        private void cmDataServerSettings_Click(object sender, EventArgs e)
        {
            ServerSettingsForm settingsForm = new ServerSettingsForm(this, DeviceSystem.ServerSettings);
            // Changes made in the form are reported back through MainUtils.
            settingsForm.ChangedNotification = MainUtils.ServerChangedNotification;
            // Language is set before DisplayPanel so the panel opens in the current language.
            settingsForm.UpdateLanguage(Sprache.LanguageType);
            settingsForm.DisplayPanel();
        }

        private void cmSetLocalTime_Click(object sender, EventArgs e)
        {
            // Local Time
            SetTimeZone(TimeZoneType.LocalTime);
            MainUtils.SaveSettings();
            this.UpdateTimeZone();
        }

        private void cmSetUTC_Click(object sender, EventArgs e)
        {
            // UTC
            SetTimeZone(TimeZoneType.Utc);
            MainUtils.SaveSettings();
            this.UpdateTimeZone();
        }
        #endregion Menu Options

        #region Menu Help --------------------------------
        private void ProgramminfoToolStripMenuItemClick(object sender, EventArgs e)
        {
            // false creates the window as an information display, unlike the startup instance
            // built in the constructor; the old StartInfo reference is replaced.
            StartInfo = new StartupForm(this, false);
            StartInfo.Start();
        }

        private void contentsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Picks the help file for the current language; any language not listed falls back to
            // the English file.
            switch (Sprache.LanguageType)
            {
                case LanguageType.German:
                    Help.ShowHelp(this, @"Doku\Help_GERMAN.chm");
                    break;
                case LanguageType.French:
                    Help.ShowHelp(this, @"Doku\Help_FRENCH.chm");
                    break;
                case LanguageType.Dutch:
                    Help.ShowHelp(this, @"Doku\Help_DUTCH.chm");
                    break;
                case LanguageType.English:
                    Help.ShowHelp(this, @"Doku\Help_ENGLISH.chm");
                    break;
                default:
                    Help.ShowHelp(this, @"Doku\Help_ENGLISH.chm");
                    break;
            }
        }
        #endregion Menu Help

        #region Menu Service -----------------------------
        
        void cmUserRights_Click(object sender, EventArgs e)
        {
            // Both service windows open non-modal with this form as their owner.
            UserRightsForm frmURight = new UserRightsForm(this);
            frmURight.Show();
        }

        void cmErrorLogger_Click(object sender, EventArgs e)
        {
            ErrorsForm frmErr = new ErrorsForm(this);
            frmErr.Show();
        }
        #endregion
        #endregion ToolStrip
    }
}
