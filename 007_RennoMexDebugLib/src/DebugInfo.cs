/*
 * Appends timestamped debug lines to one log file under the debug path, using static state shared
 * by all callers. The static constructor fixes the file and enables logging at level 0. Every
 * overload and AppendRowInfo funnel into AppendDebugInfo(string, int), which filters by Active and
 * DebugLevel and locks the shared FileInfo while writing.
 */
using System;
using System.IO;
using RennoMex.CommonLib;
using System.Threading;
using System.Data;
using System.Text;
namespace RennoMex.DebugLib
{

    public class DebugInfo
    {
        private static string FileName = "DebugLogger.txt";
        private static FileInfo t;
        private static string applicationpath = AnalyzerPath.DebugPath;
        private static Boolean active;
        public static int DebugLevel { get; set; }
        public static Boolean Active
        {
            get { return active; }
            set { active = value; }
        }

        static DebugInfo()
        {

            t = new FileInfo(applicationpath + "\\" + FileName);
            Active = true;
            DebugLevel = 0;

        }

        public static void Delete()
        { t.Delete(); }

        public static void AppendDebugInfo(String Str)
        {
            AppendDebugInfo(Str, 0);
        }

        public static void AppendDebugInfo(String Str, DebugLevelType level)
        {
            AppendDebugInfo(Str, (int)level);
        }

        public static void AppendDebugInfo(String Str,int level)
        {
            if (!Active  ) {return;}
            // A message is written only when its level is at most DebugLevel, so with the default
            // 0 a level 1 message is dropped.
            if (level > DebugLevel) { return; }
            
                DateTime hello = DateTime.Now;

            // Locking the shared FileInfo keeps concurrent threads from appending to the file at
            // the same time.
            Monitor.Enter(t);
            try
            {
                StreamWriter sw = t.AppendText();
                try
                {
                    // The millisecond part is padded to three digits, so 7 ms prints as "007".
                    sw.WriteLine(hello.ToString() + ", " + hello.Millisecond.ToString("000") + " : " + Str);
                }
                finally
                {
                    sw.Close();
                }
            }
            finally
            {
                Monitor.Exit(t);
            }
        }

        public static void AppendRowInfo(string debugText, DataRow rowInfo) {
            StringBuilder textBulider = new StringBuilder();
            textBulider.Append(debugText);
            // Values follow debugText with no separator and are joined by ", ", e.g. "row: 1, a".
            for (int orgColIndex = 0; orgColIndex < rowInfo.ItemArray.Length; orgColIndex++)
            {
                Object value = rowInfo.ItemArray[orgColIndex];
                if (value == null)
                    value = "null";
                textBulider.Append(value.ToString());
                if (orgColIndex < rowInfo.ItemArray.Length - 1)
                    textBulider.Append(", ");

            }
            AppendDebugInfo(textBulider.ToString(), 0);
        }
    }
}
