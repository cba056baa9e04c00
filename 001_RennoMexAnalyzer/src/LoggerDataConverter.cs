using System;
using RennoMex.CommonLib;

namespace RennoMex.Analyzer
{
    /// <summary>
    /// Klasse zum konvertieren der Loggerdaten in lokale Zeit
    /// </summary>
    public class LoggerDataConverter
    {
        #region Felder... 

        /// <summary>
        /// The rules are only held here for the caller; none of the static conversion methods read
        /// them.
        /// </summary>
        ReadLoggerRules loggerrules;

        #endregion

        #region Eigenschaften...
        /// <summary>
        /// Loggerregeln
        /// </summary>
        public ReadLoggerRules LoggerRules
        {
            get { return loggerrules; }
            set { loggerrules = value; }
        }
        #endregion

        #region Öffentliche Methoden...

        /// <summary>
        /// Konvertiert alle Zeiten in lokal Zeiten 
        /// </summary>
        /// <param name="loggerDataTable">Loggermesswerte mit UTC-Zeiten</param>
        public static void ConvertUtcToLocalTime(MeasGroupSet.LoggerValuesDataTable loggerDataTable)
        {
            // Values are converted in place and nothing records that a row is done, so calling
            // this twice on the same table shifts every time a second time.
            foreach (MeasGroupSet.LoggerValuesRow row in loggerDataTable.Rows)
            {
                row.UTC = TimeZoneClass.GetLocalTime(row.UTC);
            }

        }

        /// <summary>
        /// Konvertiert alle Zeiten in lokal Zeiten 
        /// </summary>
        /// <param name="loggerDataTable">Loggermesswerte mit UTC-Zeiten</param>
        public static void ConvertUtcToLocalTime(MeasGroupSet.ValuesMinMaxDataTable loggerDataTable, int numMeasuredValues)
        {
            int i;
            string colMinName, colMaxName;
            DateTime UtcMin, UtcMax;

            foreach (MeasGroupSet.ValuesMinMaxRow row in loggerDataTable.Rows)
            {
                // The row time and each per-value min/max time are converted separately, because
                // every value in this table carries its own time.
                row.UTC = TimeZoneClass.GetLocalTime(row.UTC);

                // numMeasuredValues sets how many numbered column pairs are converted; zero leaves
                // only the row's UTC column converted, and columns beyond the count keep universal
                // time.
                for (i = 0; i < numMeasuredValues; i++)
                {
                    // Column names are 1-based, so i = 0 gives "UtcMin1" and "UtcMax1".
                    colMinName = "UtcMin" + (i + 1).ToString();
                    colMaxName = "UtcMax" + (i + 1).ToString();

                    // The cast assumes every column UtcMin1..UtcMinN and UtcMax1..UtcMaxN exists
                    // and holds a DateTime; a missing column throws, and a DBNull value throws
                    // InvalidCastException.
                    UtcMin = (DateTime)row[colMinName];
                    UtcMax = (DateTime)row[colMaxName];

                    row[colMinName] = TimeZoneClass.GetLocalTime(UtcMin);
                    row[colMaxName] = TimeZoneClass.GetLocalTime(UtcMax);
                }
            }
        }

        /// <summary>
        /// Konvertiert alle Zeiten in lokal Zeiten 
        /// </summary>
        /// <param name="loggerDataTable">Loggermesswerte mit UTC-Zeiten</param>
        public static void ConvertUtcToLocalTime(MeasGroupSet.ValuesParallelDataTable loggerDataTable)
        {
            foreach (MeasGroupSet.ValuesParallelRow row in loggerDataTable.Rows)
            {
                row.UTC = TimeZoneClass.GetLocalTime(row.UTC);
            }
        }
        /// <summary>
        /// Konvertiert alle Zeiten in lokal Zeiten 
        /// </summary>
        /// <param name="loggerDataTable">Loggermesswerte mit UTC-Zeiten</param>
        public static void ConvertUtcToLocalTime(MeasGroupSet.MinValuesDataTable loggerDataTable)
        {

            foreach (MeasGroupSet.MinValuesRow row in loggerDataTable.Rows)
            {
                row.UTC = TimeZoneClass.GetLocalTime(row.UTC);
            }
        }

        /// <summary>
        /// Konvertiert alle Zeiten in lokal Zeiten 
        /// </summary>
        /// <param name="loggerDataTable">Loggermesswerte mit UTC-Zeiten</param>
        public static void ConvertUtcToLocalTime(MeasGroupSet.MaxValuesDataTable loggerDataTable)
        {

            foreach (MeasGroupSet.MaxValuesRow row in loggerDataTable.Rows)
            {
                row.UTC = TimeZoneClass.GetLocalTime(row.UTC);
            }
        }
        #endregion
    }
}
