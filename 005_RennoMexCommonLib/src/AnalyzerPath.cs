/*
 * Builds the folder and file paths the program uses and creates the folder tree on disk. Every
 * path except ProgramPath sits under the machine-wide application data folder, then a company
 * folder, then a software folder. Each path property derives from the one above it, so changing
 * CompanyName or SoftwareName moves every folder and file below them. The properties only compute
 * strings; the folders exist only after CreateAplicationDirectories has run.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace RennoMex.CommonLib
{
    public static class AnalyzerPath
    {
        #region Constant Variables
        /// <summary>
        /// First folder level under ApplicationDataPath; SoftwareName forms the second.
        /// </summary>
        public static readonly string CompanyName = "Example Instruments";
        public static readonly string SoftwareName = "TellaRia";
        #endregion Constant Variables

        #region Properties
        /// <summary>
        /// Folder of the running executable as reported by WinForms; unlike the other paths it is
        /// not under the shared data folder.
        /// </summary>
        public static string ProgramPath
        {
            get { return Application.StartupPath; }
        }
        /// <summary>
        /// Machine-wide data folder shared by all users, and the root of every path below.
        /// </summary>
        public static String ApplicationDataPath
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData); }
        }
        /// <summary>
        /// Each property rebuilds its string on every read by joining parts with a backslash, so
        /// these paths use the Windows separator.
        /// </summary>
        public static string CompanyPath
        {
            get { return ApplicationDataPath + "\\" + CompanyName; }
        }
        public static string SoftwarePath
        {
            get { return CompanyPath + "\\" + SoftwareName; }
        }
        public static String SettingsPath
        {
            get { return SoftwarePath + "\\Settings"; }
        }
        public static String DownloadPath
        {
            get { return SoftwarePath + "\\Download"; }
        }
        public static String DataBaseDefaultPath
        {
            get { return SoftwarePath + "\\DataBase"; }
        }
        public static String DebugPath
        {
            get { return SoftwarePath + "\\DebugFiles"; }
        }
        public static String TemporaryPath
        {
            get { return SoftwarePath + "\\Temp"; }
        }

        /// <summary>
        /// Full path of an XML file inside SettingsPath; reading this property neither checks for
        /// nor creates the file.
        /// </summary>
        public static string DatabaseSettingFile
        {
            get { return SettingsPath + "\\DatabaseSetting.Xml"; }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Creates missing folders parent-first, company level before software level before the
        /// subfolders; folders that already exist are left untouched.
        /// </summary>
        public static void CreateAplicationDirectories()
        {
            if (!Directory.Exists(CompanyPath))
                Directory.CreateDirectory(CompanyPath);
            if (!Directory.Exists(SoftwarePath))
                Directory.CreateDirectory(SoftwarePath);
            if (!Directory.Exists(SettingsPath))
                Directory.CreateDirectory(SettingsPath);
            if (!Directory.Exists(DownloadPath))
                Directory.CreateDirectory(DownloadPath);
            if (!Directory.Exists(DataBaseDefaultPath))
                Directory.CreateDirectory(DataBaseDefaultPath);
            if (!Directory.Exists(DebugPath))
                Directory.CreateDirectory(DebugPath);
            if (!Directory.Exists(TemporaryPath))
                Directory.CreateDirectory(TemporaryPath);
        }
        #endregion Methods
   }
}
