/*
 * Holds application-wide static state for the main window: the settings object, the bus system,
 * the language control and the main form, all assigned from outside before use. LoadSettings
 * pushes stored settings into the device server settings and the logger thread, replaces the
 * communication interface and applies the language. ServerChangedNotification copies server
 * settings back the other way and saves them. InitMainUtils must run before anything that uses the
 * main form, such as creating the interface, the time zone callback or the picture helpers. The
 * remaining helpers wrap file dialogs, a file check and setting the main form's background
 * picture.
 */
using System;
using System.Windows.Forms;
using RennoMex.CommonLib;
using RennoMex.Language;
using RennoMex.DebugLib;
using RennoMex.Interface;
using RennoMex.Device;
using RennoMex.FenneVan;
using RennoMex.Startup;
using RennoMex.AlsaRa;

namespace RennoMex.TellaRia
{
    /// <summary>
    /// Class for tool strip handler
    /// </summary>
    public class MainUtils
    {
        /// <summary>
        /// Application Settings
        /// </summary>
        public static AnalyzerSettings applicationSettings { get; set; }
        //-------------------------------------------------------------------

        /// <summary>
        /// Bus Communication settings hard link
        /// </summary>
        static BusSystem buscommsystem;
        /// <summary>
        /// Exposes the shared bus system; LoadSettings and the time zone callback read its
        /// Interface, so it must be set before either runs.
        /// </summary>
        internal static BusSystem BusCommSystem 
        {
            get
            {
                return buscommsystem;
            }
            set 
            {
                MainUtils.buscommsystem = value;
            }
        }
        
        //-------------------------------------------------------------------
        /// <summary>
        /// Language Control hard link
        /// </summary>
        static Sprache languagecontrol;
        /// <summary>
        /// LoadSettings calls UpdateLanguage on this instance, so it must be assigned beforehand.
        /// </summary>
        internal static Sprache LanguageControl
        {
            get 
            {
                return languagecontrol;
            }
            set 
            {
                MainUtils.languagecontrol = value;
            }
        }
        //--------------------------------------------------------------------
        /// <summary>
        /// Application Form hardlink
        /// </summary>
        static Form applicationform;
        /// <summary>
        /// Stores the main form used as owner for the communication interface, for iterating MDI
        /// children and for the background picture.
        /// </summary>
        internal static void InitMainUtils(Form applicationForm)
        {
            MainUtils.applicationform = applicationForm;
        }

        //---------- Utilities ------------------
        internal static void CheckProjectFiles()
        {
            // Nothing here catches what these checks raise, so a failure surfaces at the caller.
            Cvi.CheckIfCviFilesAvailable();
            Cvi.ThrowIfFileNotExisting("RS232Treiber.dll");
            Cvi.ThrowIfFileNotExisting("TCPTreiber.dll");
            Cvi.ThrowIfFileNotExisting("USBTreiber.dll");
        }

        //--------------------- Server Settings ------------
        /// <summary>
        /// Auomatical server change notification
        /// </summary>
        internal static void ServerChangedNotification(ServerSettings Settings)
        {
            int setPort = applicationSettings.ServerSettingPort;
            // Copies the changed server values into the stored settings and writes them to file at
            // once, the reverse of the copy in LoadSettings.
            applicationSettings.ServerSettingCycle = Settings.CycleTimeMinutes;
            applicationSettings.ServerSettingMode = Settings.ServerMode;
            applicationSettings.ServerSettingStopOnError = Settings.StopOnCommunicationError;
            applicationSettings.ServerIgnoreWrongData = Settings.IgnoreWrongData;
            applicationSettings.ServerRoundMeanIntervals = Settings.RoundMeanIntervals;
            applicationSettings.ServerSettingPort = Settings.Port;
            applicationSettings.StartTime = Settings.StartTime;
            applicationSettings.SaveToFile();

        }
        //---------------------------------------------

        
        /// <summary>
        /// Load application settings
        /// </summary>
        /// <param name="interfaceStatus">target tool strip status</param>
        /// <param name="LangDelegate">language changed delegate</param>
        internal static void LoadSettings(InterfaceStatusToolStrip interfaceStatus,
            LanguageChangedDelegate LangDelegate)
        {
           
            // Server values are copied into the device system and the logger thread before the
            // interface is recreated.
            DebugInfo.AppendDebugInfo("LoadSettings()...\r\n",DebugFlag.ds_method);
            
            //----- Server settings --------
            FenneVan.DeviceSystem.ServerSettings.CycleTimeMinutes = applicationSettings.ServerSettingCycle;
            FenneVan.DeviceSystem.ServerSettings.ServerMode = applicationSettings.ServerSettingMode;
            FenneVan.DeviceSystem.ServerSettings.StopOnCommunicationError = applicationSettings.ServerSettingStopOnError;
            FenneVan.DeviceSystem.ServerSettings.RoundMeanIntervals = applicationSettings.ServerRoundMeanIntervals;
            FenneVan.DeviceSystem.ServerSettings.Port = applicationSettings.ServerSettingPort;
            FenneVan.DeviceSystem.ServerSettings.IgnoreWrongData = applicationSettings.ServerIgnoreWrongData;
            FenneVan.DeviceSystem.ServerSettings.StartTime = applicationSettings.StartTime;
            DeviceLoggerThread.StartTime = applicationSettings.StartTime;

            //------------ Create interface
            if (FenneVan.DeviceSystem.InterfaceOpened)
            {
                // An opened interface is closed before its replacement is created, so the old
                // connection is not left open.
                BusCommSystem.Interface.Close();
            }
            // The new interface type comes from the settings and is bound to the main form.
            BusCommSystem.Interface = Communication.CreateCommunication(applicationform,applicationSettings.Interface);

            //------------- Language settings ---------
            if (applicationSettings.LoadLanguageType)
            {
                // The language type is only taken from the settings when LoadLanguageType is set.
                // The delegate is optional and skipped when null, but the language control is
                // updated in either case.
                Sprache.LanguageType = applicationSettings.LanguageType;
                if (LangDelegate != null)
                {
                    LangDelegate(Sprache.LanguageType);
                }

            }
            LanguageControl.UpdateLanguage();
            DebugInfo.AppendDebugInfo("...LoadSettings()\r\n", DebugFlag.ds_method);
            
           
        }
        
        /// <summary>
        /// Save Application Settings
        /// </summary>
        public static void SaveSettings()
        {
            DebugInfo.AppendDebugInfo("MainUtils, SaveSettings()...\r\n", DebugFlag.ds_method);
            applicationSettings.SaveToFile();
                       
        }

        /// <summary>
        /// Delegate for time zone changed
        /// </summary>
        internal static void TimeZoneChangedCallBack()
        {
            try
            {
                // Settings are saved before the children are notified. Any exception along the way
                // is shown in a message box, and the remaining children are not updated.
                SaveSettings();
                BusCommSystem.Interface.UpdateLanguage();
                //---- Update time zone -----
                foreach (Form f in applicationform.MdiChildren)
                {
                    // Children that are not MdiChild instances are skipped.
                    MdiChild m = f as MdiChild;
                    if (m != null)
                    {
                        m.UpdateTimeZone();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
 
 
        }         

        /// <summary>
        /// Open Interface, Open the bus System
        /// </summary>
        internal static void OpenInterface()
        {
            FenneVan.DeviceSystem.OpenInterface(applicationform);
        }
        /// <summary>
        /// Close the Interface, Close the bus system
        /// </summary>
        internal static void CloseInterface()
        {
            FenneVan.DeviceSystem.CloseInterface();
        }
        //-------------------------------
        /// <summary>
        /// Open xml file
        /// </summary>
        internal static string SelecXmlOpenFile(string initialDirectory)
        {
            OpenFileDialog o = new OpenFileDialog();
            o.Filter =  "xml files (*.xml)|*.xml|All files (*.*)|*.*";
            o.InitialDirectory = initialDirectory;
            o.Title = "Xml-Datei lesen";
            // Returns null when the dialog is cancelled, so callers must check before using the
            // path.
            if (o.ShowDialog() != DialogResult.OK) return null;
            return o.FileName;

        }
        /// <summary>
        /// Save in xml file
        /// </summary>
        internal static string SelecXmlSaveFile(string initialDirectory)
        {
            SaveFileDialog save = new SaveFileDialog();
            save.Filter = "xml files (*.xml)|*.xml|All files (*.*)|*.*";
            save.InitialDirectory = initialDirectory;
            save.Title = "write Xml-File";
            // Null again signals a cancelled dialog.
            if (save.ShowDialog() != DialogResult.OK) return null;

            return save.FileName;

        }

        /// <summary>
        /// Analyze if the file name is a picture file
        /// </summary>
        internal static bool IsPicture(string FileName)
        {
            // Case is ignored through ToUpper and the text is searched anywhere in the name, so
            // "photo.jpg" matches, as would "notes.jpg.txt"; a null name throws.
            if (FileName.ToUpper().IndexOf("JPG") > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Get a picture
        /// </summary>
        internal static void GetPicture(string FileName)
        {
            // Image.FromFile throws when the file is missing or is not a readable image.
            applicationform.BackgroundImage = System.Drawing.Image.FromFile(FileName);
        }

        /// <summary>
        /// Get a picture via drag and drop
        /// </summary>
        internal static void GetDragPicture(DragEventArgs e)
        {
            // The drop data is cast to a file list and every matching file is loaded in turn, so
            // dropping a.jpg and b.jpg leaves b.jpg as the background.
            String[] strfiles = (String[])e.Data.GetData(DataFormats.FileDrop);

            foreach (String s in strfiles)
            {
                if (IsPicture(s))
                {
                    GetPicture(s);

                }
            }
        }
    }
}
