using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace RennoMex.CommonLib
{
    /// <summary>
    /// Keeps every reported error as an ErrorLoggerData record, one XML line per error, in a file
    /// under AnalyzerPath, and reads back the records of a time range for the error list.
    /// </summary>
    public static class ErrorLogger
    {
        private static readonly object fileLock = new object();
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(ErrorLoggerData));

        public static string ErrorFile
        {
            get { return AnalyzerPath.DebugPath + "\\ErrorLogger.txt"; }
        }

        public static void AppendErrorInfo(ErrorAction action, ErrorExeption exception, DeviceTypeEnum deviceType, string device)
        {
            AppendErrorInfo(action, exception, deviceType, device, string.Empty);
        }

        public static void AppendErrorInfo(ErrorAction action, ErrorExeption exception, DeviceTypeEnum deviceType, string device, string data)
        {
            ErrorLoggerData record = new ErrorLoggerData();
            record.ErrorTime = DateTime.Now;
            record.Action = action;
            record.DeviceType = deviceType;
            record.Device = device;
            record.ErrorCode = exception.ErrorCode;
            record.Info = exception.ErrorInfo;
            record.ErrorData = data;
            record.Message = exception.Message;
            record.Response = exception.Response;

            StringBuilder line = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            using (XmlWriter writer = XmlWriter.Create(line, settings))
                serializer.Serialize(writer, record);

            lock (fileLock)
            {
                Directory.CreateDirectory(AnalyzerPath.DebugPath);
                // Line breaks inside texts are written as character references: one error a line.
                File.AppendAllText(ErrorFile, line.Replace("\r", "&#xD;").Replace("\n", "&#xA;") + Environment.NewLine);
            }
        }

        /// <summary>
        /// The errors logged from start to end, both included, with their texts in the given
        /// language.
        /// </summary>
        public static List<ErrorLoggerOverview> ReadErrorsOverview(DateTime start, DateTime end, ErrorLanguage language)
        {
            List<ErrorLoggerOverview> overview = new List<ErrorLoggerOverview>();
            string[] lines;
            lock (fileLock)
            {
                if (!File.Exists(ErrorFile))
                    return overview;
                lines = File.ReadAllLines(ErrorFile);
            }
            foreach (string line in lines)
            {
                if (line.Length == 0)
                    continue;
                ErrorLoggerData record;
                try
                {
                    using (StringReader reader = new StringReader(line))
                        record = (ErrorLoggerData)serializer.Deserialize(reader);
                }
                catch (InvalidOperationException)
                {
                    // The file outlives program versions: a record with a value this version
                    // does not know is passed over.
                    continue;
                }
                if (record.ErrorTime < start || record.ErrorTime > end)
                    continue;
                ErrorLoggerOverview entry = new ErrorLoggerOverview();
                entry.ErrorTime = record.ErrorTime;
                entry.Action = record.Action.ToString();
                entry.DeviceType = record.DeviceType;
                entry.Device = record.Device;
                entry.Error = CodedErrors.GetErrorMessage(record.ErrorCode, language);
                entry.Info = record.Info;
                entry.ErrorData = record.ErrorData;
                overview.Add(entry);
            }
            return overview;
        }
    }
}
