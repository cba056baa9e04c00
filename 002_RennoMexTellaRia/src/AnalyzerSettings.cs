using System;
using System.IO;
using System.Xml.Serialization;

using RennoMex.CommonLib;
using RennoMex.Interface;
using RennoMex.Language;
using RennoMex.Startup;
using RennoMex.Device;

namespace RennoMex.TellaRia
{
	/// <summary>
	/// Zusammenfassung für AppSettings.
	/// </summary>
	public class AnalyzerSettings
	{
		#region Eigenschaften...

		/// <summary>
		/// Aktives Interface
		/// </summary>
		public InterfaceType Interface { get; set; }
        /// <summary>
        /// Programm lädt zuletzt used Language - per Default true (erstmalig)
        /// </summary>
        public Boolean LoadLanguageType { get; set; }

        #region FenneVan
        /// <summary>
        /// Aktives Read Mode
        /// </summary>
        public ServerReadMode ServerSettingMode { get; set; }
        /// <summary>
        /// Stop on Error?
        /// </summary>
        public Boolean ServerSettingStopOnError { get; set; }
        /// <summary>
        /// Mean Intervals auf Sekunde runden
        /// </summary>
        public Boolean ServerRoundMeanIntervals { get; set; }
        /// <summary>
        /// Wrong Data Output
        /// </summary>
        public Boolean ServerIgnoreWrongData { get; set; }
        /// <summary>
        /// Cycle Time in Minuten
        /// </summary>
        public Int32 ServerSettingCycle { get; set; }
        /// <summary>
        /// Netzwerk-Port verwendet
        /// </summary>
        public Int32 ServerSettingPort { get; set; }
        #endregion

        /// <summary>
        /// Form Language
        /// </summary>
        public LanguageType LanguageType { get; set; }
        /// <summary>
        /// GMT Offset
        /// </summary>
        public TimeZoneType TimeZone { get; set; }
        /// <summary>
        /// Start einer Zeiterfassung
        /// </summary>
        public DateTime StartTime { get; set; }
        /// <summary>
        /// FTP folder of the software update (ProgramInfo.txt and the installer)
        /// </summary>
        public string UpdateServer { get; set; }
        /// <summary>
        /// User and password on the update server
        /// </summary>
        public string UpdateUser { get; set; }
        public string UpdatePassword { get; set; }
        #endregion

        #region Konstanten...
        readonly string fileName = "ApplicationSettings.xml";
		#endregion

		#region Konstruktor...

		/// <summary>
		/// These defaults apply on first start and for any element missing from the XML, because
		/// the serializer runs this constructor before filling in values. Cycle is 5 minutes, port
		/// 4711, start time 1 January 1970.
		/// </summary>
		public AnalyzerSettings()
		{
            Interface = InterfaceType.TCPIP;
            LoadLanguageType = true;
            ServerSettingMode = ServerReadMode.ENDLESS;
            ServerSettingStopOnError = true;
            ServerRoundMeanIntervals = true;
            ServerIgnoreWrongData = true;
            ServerSettingCycle = 5;
            ServerSettingPort = 4711;
            LanguageType = LanguageType.German;
            TimeZone = TimeZoneType.LocalTime;
            StartTime = new DateTime(1970, 1, 1);
            UpdateServer = "ftp://127.0.0.1/TellaRia/";
            UpdateUser = "anonymous";
            UpdatePassword = string.Empty;
		}
		#endregion

		#region Interne Methoden...

        /// <summary>
        /// Every public setting must be listed here, or a value read from the file is dropped on
        /// load.
        /// </summary>
        private void CopyFrom(AnalyzerSettings sourceSetting)
        {
            Interface = sourceSetting.Interface;
            LoadLanguageType = sourceSetting.LoadLanguageType;
            ServerSettingMode = sourceSetting.ServerSettingMode;
            ServerSettingStopOnError = sourceSetting.ServerSettingStopOnError;
            ServerSettingCycle = sourceSetting.ServerSettingCycle;
            ServerSettingPort = sourceSetting.ServerSettingPort;
            ServerRoundMeanIntervals = sourceSetting.ServerRoundMeanIntervals;
            ServerIgnoreWrongData = sourceSetting.ServerIgnoreWrongData;
            LanguageType = sourceSetting.LanguageType;
            TimeZone = sourceSetting.TimeZone;
            StartTime = sourceSetting.StartTime;
            UpdateServer = sourceSetting.UpdateServer;
            UpdateUser = sourceSetting.UpdateUser;
            UpdatePassword = sourceSetting.UpdatePassword;
        }

		private void SaveXmlFile(string FileName)
		{
            // Only public read/write properties are written, so the private fileName field never
            // appears in the file.
            XmlSerializer XmlSer = new XmlSerializer(typeof(AnalyzerSettings));
            // StreamWriter overwrites an existing file rather than appending.
            TextWriter TextW = new StreamWriter(FileName);

            XmlSer.Serialize(TextW, this);
            TextW.Close();
            return;
		}

		private void LoadXmlFile(string FileName)
		{
            XmlSerializer XmlSer = new XmlSerializer(typeof(AnalyzerSettings));
            AnalyzerSettings loadAppSettings;

            TextReader TextR = new StreamReader(FileName);
            loadAppSettings = (AnalyzerSettings)XmlSer.Deserialize(TextR);

            // A StartTime missing from the XML stays at DateTime.MinValue, so any earlier date is
            // raised to 1 January 1970.
            DateTime minTime = new DateTime(1970, 1, 1);
            if (loadAppSettings.StartTime < minTime)
            {
                loadAppSettings.StartTime = minTime;
            }

            // XmlSerializer always builds a new object, so the loaded values are copied into this
            // instance instead of replacing it.
            CopyFrom(loadAppSettings);

            TextR.Close();
            return;
		}

		#endregion

		#region Externe Methoden..
		public void LoadFromFile()
		{
            // With a SettingsPath of C:\Data this gives C:\Data\ApplicationSettings.xml.
            string completeFileName = AnalyzerPath.SettingsPath + "\\" + fileName;
            // Without a file, the current values (the constructor defaults on a new instance) are
            // kept.
            if (File.Exists(completeFileName))
            {
                LoadXmlFile(completeFileName);
            }
            // The language is taken from MainUtils.applicationSettings, not from this object, and
            // is applied whether or not a file was found.
            Sprache.LanguageType = MainUtils.applicationSettings.LanguageType;

		}

		public void SaveToFile()
		{
            string completeFileName = AnalyzerPath.SettingsPath + "\\" + fileName;
            SaveXmlFile(completeFileName);
		}
		#endregion
	}
}
