/*
 * Tests three parts of the device layer without a bus or a database. TableConverter merges
 * configuration rows into logger rows by time. MeasUnits gives unit text in English and German.
 * DeviceLoggerInfo weighs the read progress of several loggers by their memory. The time zone and
 * language settings are static, so the tests that change them restore them in finally.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using RennoMex.CommonLib;
using RennoMex.Data;
using RennoMex.Device;
using RennoMex.Language;
using Xunit;

namespace RennoMex.Tests
{
    public class DeviceTests
    {
        /// <summary>
        /// The date is fixed; only the hour and minute vary between rows.
        /// </summary>
        private static DateTime At(int hour, int minute)
        {
            return new DateTime(2024, 3, 1, hour, minute, 0);
        }

        [Fact]
        public void TableConverterPlacesConfigRowsOfTheRangeAmongLoggerRows()
        {
            DataTable config = new DataTable();
            config.Columns.Add("ID", typeof(int));
            config.Columns.Add("UTC", typeof(DateTime));
            config.Columns.Add("TimeEnd", typeof(DateTime));
            config.Columns.Add("Interv", typeof(int));
            // The config rows are added out of time order; each has a start (UTC), an end
            // (TimeEnd) and an interval. The third row's end lies far in the future, so it is
            // still open.
            config.Rows.Add(3, At(12, 30), new DateTime(3000, 1, 1), 60);
            config.Rows.Add(1, At(10, 0), At(11, 0), 15);
            config.Rows.Add(2, At(11, 0), At(12, 30), 30);
            DataTable logger = new DataTable();
            logger.Columns.Add("UTC", typeof(DateTime));
            logger.Columns.Add("ID", typeof(int));
            logger.Columns.Add("Meter1", typeof(double));
            logger.Rows.Add(At(11, 30), 7, 1.5);
            logger.Rows.Add(At(12, 0), 8, 2.5);
            logger.Rows.Add(At(12, 45), 9, 3.5);
            // The window 11:15 to 14:00 overlaps config 2 (11:00 to 12:30) and config 3 (from
            // 12:30). Config 1 ends at 11:00, before the window.
            WhereClause where = new WhereClause { StartTime = At(11, 15), EndTime = At(14, 0) };
            DataTable destination = new DataTable();

            TimeZoneType zone = TimeZoneClass.TimeZoneSetting;
            // With the Utc setting, times pass through unconverted, which the last row's UTC of
            // 12:45 confirms.
            TimeZoneClass.TimeZoneSetting = TimeZoneType.Utc;
            try
            {
                new TableConverter().SortTables(where, config, logger, ParameterGroupEnum.EVENTS, destination, LanguageType.English);
            }
            finally
            {
                TimeZoneClass.TimeZoneSetting = zone;
            }

            // The logger columns come first in their own order, then the config-only columns; ID
            // and UTC are shared by both.
            Assert.Equal(new[] { "UTC", "ID", "Meter1", "TimeEnd", "Interv" }, destination.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // Rows are ordered by UTC: config 2 at 11:00, logger rows at 11:30 and 12:00, config 3
            // at 12:30 and the logger row at 12:45. Config 1 is left out.
            Assert.Equal(new[] { 2, 7, 8, 3, 9 }, destination.Rows.Cast<DataRow>().Select(r => (int)r["ID"]));
            Assert.Equal(30, destination.Rows[0]["Interv"]);
            // A column a row's source table lacks is DBNull: config rows have no meter value, and
            // logger rows have no interval.
            Assert.Equal(DBNull.Value, destination.Rows[0]["Meter1"]);
            Assert.Equal(DBNull.Value, destination.Rows[1]["Interv"]);
            Assert.Equal(At(12, 45), destination.Rows[4]["UTC"]);
        }

        [Fact]
        public void MeasUnitsGiveUnitTextInTwoLanguages()
        {
            // Init is called before the language is switched.
            Sprache.Init();
            Sprache.LanguageType = LanguageType.English;
            try
            {
                Assert.Equal("kWh", MeasUnits.GetUnitString(UnitType.kWh));
                Assert.Equal("Energy", MeasUnits.GetUnitDescription(UnitType.kWh));
                Sprache.LanguageType = LanguageType.German;
                // A kilo-prefixed power unit becomes the kilo energy unit kWs, a different unit
                // from kWh.
                UnitType energy = MeasUnits.PowerToEnergy(UnitType.Kilo | UnitType.Power);
                Assert.Equal("kWs", MeasUnits.GetUnitString(energy));
                Assert.Equal("Energie", MeasUnits.GetUnitDescription(energy));
            }
            finally
            {
                // English is restored so that later tests see the default language.
                Sprache.LanguageType = LanguageType.English;
            }
        }

        [Fact]
        public void DeviceLoggerInfoWeighsProgressByMemory()
        {
            // The two loggers weigh 100 and 300 of 400 memory units in the total.
            DeviceLoggerInfo times = new DeviceLoggerInfo(2);
            times.MemoryUsed = new[] { 100, 300 };
            times.SetLastLoggedTime(0, TimeZoneClass.DateTime1970.AddHours(10));
            times.SetActualTime(0, TimeZoneClass.DateTime1970.AddHours(11));
            times.SetLastLoggedTime(1, TimeZoneClass.DateTime1970.AddHours(10));
            times.SetActualTime(1, TimeZoneClass.DateTime1970.AddHours(5));
            // Logger 0's actual time (11 h) is past its last logged time (10 h), so it is
            // finished; logger 1 at 5 h is not.
            Assert.True(times.HasFinished(0));
            Assert.False(times.HasFinished(1));
            // Logger 0 counts 100 %, logger 1 counts 5 of 10 hours, or 50 %. Weighted, 0.25 * 100
            // + 0.75 * 50 = 62.5.
            Assert.Equal(62.5, times.GetTotalTimePercent(1), 6);

            DeviceLoggerInfo numbers = new DeviceLoggerInfo(2);
            numbers.MemoryUsed = new[] { 200, 200 };
            numbers.SetLastLoggedSeqNumber(0, 100);
            numbers.SetActualSeqNumber(0, 50);
            numbers.SetLastLoggedSeqNumber(1, 40);
            // A negative actual number counts as 0 %, and logger 0 stands at 50 of 100. With equal
            // memory the total is (50 + 0) / 2 = 25, and with logger 1 at 40 of 40 it becomes (50
            // + 100) / 2 = 75.
            numbers.SetActualSeqNumber(1, -5);
            Assert.Equal(25.0, numbers.GetTotalSeqNumberPercent(), 6);
            numbers.SetActualSeqNumber(1, 40);
            Assert.Equal(75.0, numbers.GetTotalSeqNumberPercent(), 6);
            // In the list form each DeviceLoggerInfo weighs equally: the first stands at 75, and a
            // fresh one with no numbers set counts 0, so (75 + 0) / 2 = 37.5.
            Assert.Equal(37.5, DeviceLoggerInfo.GetTotalSeqNumberPercent(new List<DeviceLoggerInfo> { numbers, new DeviceLoggerInfo(1) }), 6);
        }
    }
}
