/*
 * Computes the dates of one year's holidays and other special days, both fixed dates and dates
 * that move with Easter or Advent. The constructor works out the day number of Easter Sunday
 * counted from 1 March and derives every Easter-based date from it by fixed day offsets. Fixed
 * dates are built on each read from the stored year. IsFixedHoliday and IsVariableHoliday check
 * one date of that same year against the days selected in a flag mask. CreateDayList builds one
 * instance per year of a range.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RennoMex.CommonLib
{
    public class SpecialDays
    {
        #region Variables
        private int year;
        /// <summary>
        /// Easter Sunday as a 1-based day number counted from 1 March, so 1 is 1 March and 32 is 1
        /// April.
        /// </summary>
        private int easterday;
        private DateTime eastersunday;
        private DateTime ashwednesday;
        private DateTime ascension;
        private DateTime whitsunday;
        private DateTime corpuschristi;
        private DateTime goodfriday;
        private DateTime maundythursday;
        private DateTime eastermonday;
        private DateTime forthadvent;
        private DateTime storebededag;
        #endregion Variables

        #region Properties
        public int Year
        {
            get { return year; }
        }
        public DateTime EasterSunday
        {
            get { return eastersunday; }
        }
        public DateTime AshWednesday
        {
            get { return ashwednesday; }
        }
        public DateTime Ascension
        {
            get { return ascension; }
        }
        public DateTime Whitsunday
        {
            get { return whitsunday; }
        }
        public DateTime CorpusChristi
        {
            get { return corpuschristi; }
        }
        public DateTime GoodFriday
        {
            get { return goodfriday; }
        }
        public DateTime MaundyThursday
        {
            get { return maundythursday; }
        }
        public DateTime EasterMonday
        {
            get { return eastermonday; }
        }
        public DateTime StoreBededag
        {
            get { return storebededag; }
        }
        public DateTime ForthAdvent
        {
            get { return forthadvent; }
        }

        public DateTime NewYear
        {
            get { return  new DateTime(year,1,1); }
        }

        public DateTime Berchtoldstag
        {
            get { return new DateTime(year, 1, 2); }
        }
        public DateTime Epiphany
        {
            get { return new DateTime(year, 1, 6); }
        }
        public DateTime SaintJoseph
        {
            get { return new DateTime(year, 3, 19); }
        }
        public DateTime MayDay
        {
            get { return new DateTime(year, 5, 1); }
        }
        public DateTime SaintFlorian
        {
            get { return new DateTime(year, 5, 4); }
        }
        public DateTime MaryAssumption
        {
            get { return new DateTime(year, 8, 15); }
        }
        public DateTime GermanUnityDay
        {
            get { return new DateTime(year, 10, 3); }
        }
        public DateTime ReformationDay
        {
            get { return new DateTime(year, 10, 31); }
        }
        public DateTime AllSaints
        {
            get { return new DateTime(year, 11, 1); }
        }
        public DateTime ChristmasEve
        {
            get { return new DateTime(year, 12, 24); }
        }
        public DateTime Christmas
        {
            get { return new DateTime(year, 12, 25); }
        }
        public DateTime StStephensDay
        {
            get { return new DateTime(year, 12, 26); }
        }
        public DateTime NewYearsEve
        {
            get { return new DateTime(year, 12, 31); }
        }

        #endregion Properties

        #region Constructor
        /// <summary>
        /// Easter's day number must be computed first, because every Easter-based date is an offset
        /// from it; StoreBededag likewise depends on the fourth Advent.
        /// </summary>
        public SpecialDays(int yearValue)
        {
            year = yearValue;
            easterday = CalcEasterSunday(year);
            eastersunday = CalcEasterSunday(year, easterday);
            ashwednesday = CalcAshWednesday(year, easterday);
            ascension = CalcAscension(year, easterday);
            whitsunday = CalcWhitsunday(year, easterday);
            corpuschristi = CalcCorpusChristi(year, easterday);
            goodfriday = CalcGoodFriday(year, easterday);
            maundythursday = CalcMaundyThursday(year, easterday);
            eastermonday = CalcEasterMonday(year, easterday);
            forthadvent = CalcForthAdvent(year);
            storebededag = CalcStoreBededag(forthadvent);

        }
        #endregion Constructor

        #region Methods

        /// <summary>
        /// Returns Easter Sunday as a day number counted from 1 March, using only integer
        /// arithmetic on the Gregorian year. For 2024: x = 20, s = 24, q = −13, a = 10, d = 4, r =
        /// 0, c = 25, m = 3, n = 6, giving w = 31, which is 31 March.
        /// </summary>
        public static int CalcEasterSunday(int year)
        {
            int x = year / 100;
            int s = (15 + (3 * x + 3) / 4 - (8 * x + 13) / 25);
            int q = 2 - (3 * x + 3) / 4;
            int a = year % 19;
            int d = (19 * a + s) % 30;
            int t1 = d / 29;
            // t1, t2 and t3 form the correction r, which can be nonzero only when d is 28 or 29;
            // it pulls the date back by one day in those cases.
            int t2 = d / 28 - d / 29;
            int t3 = a / 11;
            int r = (t1 + t2 * t3);
            int c = 21 + d - r;
            int m = (7 - (year + year / 4 + q) % 7);
            int n = 7 - (c - m) % 7;
            // w lies between 22 (22 March) and 56 (25 April).
            int w = c + n;
            return w;  // An EasterDayId is calculates, starting from the first of March
        }

        /// <summary>
        /// Converts the 1-based day number to a date by adding one less than it to 1 March, so 31
        /// gives 31 March.
        /// </summary>
        private static DateTime CalcEasterSunday(int year, int EasterSunday)
        {
            DateTime first = new DateTime(year, 3, 1);
            return first.AddDays(EasterSunday - 1);
        }

        /// <summary>
        /// Each Easter-based date is a fixed offset from Easter Sunday: −46 here, −3 and −2 for the
        /// Thursday and Friday before Easter, +1 for Easter Monday, +39, +49 and +60 for the later
        /// feasts.
        /// </summary>
        private static DateTime CalcAshWednesday(int year, int EasterSunday)
        {
            DateTime first = new DateTime(year, 3, 1);
            return first.AddDays(EasterSunday - 1 - 46);
        }
        private static DateTime CalcAscension(int year, int EasterSunday)
        {
            DateTime first = new DateTime(year, 3, 1);
            return first.AddDays(EasterSunday - 1 + 39);
        }
        private static DateTime CalcWhitsunday(int year, int EasterSunday)
        {
            DateTime first = new DateTime(year, 3, 1);
            return first.AddDays(EasterSunday - 1 + 49);
        }

        private static DateTime CalcCorpusChristi(int year, int EasterSunday)
        {
            DateTime first = new DateTime(year, 3, 1);
            return first.AddDays(EasterSunday - 1 + 60);
        }

        private static DateTime CalcGoodFriday(int year, int EasterSunday)
        {
            DateTime first = new DateTime(year, 3, 1);
            return first.AddDays(EasterSunday - 1 - 2);
        }

        private static DateTime CalcMaundyThursday(int year, int EasterSunday)
        {
            DateTime first = new DateTime(year, 3, 1);
            return first.AddDays(EasterSunday - 1 - 3);
        }
        private static DateTime CalcEasterMonday(int year, int EasterSunday)
        {
            DateTime first = new DateTime(year, 3, 1);
            return first.AddDays(EasterSunday - 1 + 1);
        }
        /// <summary>
        /// Takes the Sunday on or before 24 December by subtracting its weekday number (Sunday is
        /// 0). For 2024, 24 December is a Tuesday (2), so the result is 22 December; when the 24th
        /// is itself a Sunday, the 24th is returned.
        /// </summary>
        public static DateTime CalcForthAdvent(int year)
        {
            DateTime first = new DateTime(year, 12, 24);
            int lastAdvent = 24 - ((int)first.DayOfWeek);
            return new DateTime(year, 12, lastAdvent);
        }
        /// <summary>
        /// 32 days before the given date, for example 20 November when forthAdvent is 22 December
        /// 2024.
        /// </summary>
        public static DateTime CalcStoreBededag(DateTime forthAdvent)
        {
            return forthAdvent.AddDays(-32);
        }
        /// <summary>
        /// Convenience form returning Easter Sunday as a date without building a whole SpecialDays
        /// object.
        /// </summary>
        public static DateTime CalcEaster(int year)
        {
            int easterDay = CalcEasterSunday(year);
            return CalcEasterSunday(year, easterDay);
        }
        /// <summary>
        /// One instance per year from firstYear through lastYear inclusive; the list is empty when
        /// firstYear is after lastYear.
        /// </summary>
        public static List<SpecialDays> CreateDayList(int firstYear, int lastYear)
        {
            List<SpecialDays> specialList = new List<SpecialDays>();
            for (int year = firstYear; year <= lastYear; year++)
            {
                specialList.Add(new SpecialDays(year));
            }
            return specialList;
        }
        /// <summary>
        /// FixedDaysMask is the caller's mask ANDed with one day's flag, so zero means that day was
        /// not selected and the dates are not compared. Otherwise it compares year, month and day
        /// only, ignoring time of day.
        /// </summary>
        private static bool IsDateEqual(DateTime dateTime1, DateTime dateTime2,long FixedDaysMask)
        {
            if (FixedDaysMask == (int)0)
                return false;
            if (dateTime1.Year != dateTime2.Year)
                return false;
            if (dateTime1.Month != dateTime2.Month)
                return false;
            if (dateTime1.Day != dateTime2.Day)
                return false;
            return true;
        }
        /// <summary>
        /// Throws when the date falls in another year, because each instance only knows its own
        /// year's dates. Checks each day in turn, skipping those whose flag is not set in the mask,
        /// and returns true on the first match.
        /// </summary>
        public bool IsFixedHoliday(DateTime dateToTest, FixedDays fixedDaysMask)
        {
            if (dateToTest.Year != year)
                throw new ArgumentException("Wrong Year Argument");
            if (IsDateEqual(dateToTest, NewYear, (int)fixedDaysMask & (int)FixedDays.NewYear) == true)
                return true;
            if (IsDateEqual(dateToTest, Berchtoldstag, (int)fixedDaysMask & (int)FixedDays.Berchtoldstag) == true)
                return true;
            if (IsDateEqual(dateToTest, Epiphany, (int)fixedDaysMask & (int)FixedDays.Epiphany) == true)
                return true;
            if (IsDateEqual(dateToTest, SaintJoseph, (int)fixedDaysMask & (int)FixedDays.SaintJoseph) == true)
                return true;
            if (IsDateEqual(dateToTest, MayDay, (int)fixedDaysMask & (int)FixedDays.MayDay) == true)
                return true;
            if (IsDateEqual(dateToTest, SaintFlorian, (int)fixedDaysMask & (int)FixedDays.SaintFlorian) == true)
                return true;
            if (IsDateEqual(dateToTest, MaryAssumption, (int)fixedDaysMask & (int)FixedDays.MaryAssumption) == true)
                return true; 
            if (IsDateEqual(dateToTest, GermanUnityDay, (int)fixedDaysMask & (int)FixedDays.GermanUnityDay) == true)
                return true; 
            if (IsDateEqual(dateToTest, ReformationDay, (int)fixedDaysMask & (int)FixedDays.ReformationDay) == true)
                return true; 
            if (IsDateEqual(dateToTest, AllSaints, (int)fixedDaysMask & (int)FixedDays.AllSaints) == true)
                return true; 
            if (IsDateEqual(dateToTest, ChristmasEve, (int)fixedDaysMask & (int)FixedDays.ChristmasEve) == true)
                return true;
            if (IsDateEqual(dateToTest, Christmas, (int)fixedDaysMask & (int)FixedDays.Christmas) == true)
                return true; 
            if (IsDateEqual(dateToTest, StStephensDay, (int)fixedDaysMask & (int)FixedDays.StStephensDay) == true)
                return true; 
            if (IsDateEqual(dateToTest, NewYearsEve, (int)fixedDaysMask & (int)FixedDays.NewYearsEve) == true)
                return true;
            return false;
        }
        /// <summary>
        /// Same year rule and flag-by-flag matching as IsFixedHoliday, over the Easter- and
        /// Advent-based days.
        /// </summary>
        public bool IsVariableHoliday(DateTime dateToTest, VariableDays variableDaysMask)
        {
            if (dateToTest.Year != year)
                throw new ArgumentException("Wrong Year Argument");
            if (IsDateEqual(dateToTest, EasterSunday,(int)variableDaysMask & (int)VariableDays.EasterSunday) == true)
                return true;
            if (IsDateEqual(dateToTest, EasterMonday,(int)variableDaysMask & (int)VariableDays.EasterMonday) == true)
                return true;
            if (IsDateEqual(dateToTest, AshWednesday,(int)variableDaysMask & (int)VariableDays.AshWednesday) == true)    
                return true;
            if (IsDateEqual(dateToTest, Ascension, (int)variableDaysMask & (int)VariableDays.Ascension) == true)
                return true;
            if (IsDateEqual(dateToTest, Whitsunday, (int)variableDaysMask & (int)VariableDays.Whitsunday) == true)
                return true;
            if (IsDateEqual(dateToTest, CorpusChristi, (int)variableDaysMask & (int)VariableDays.CorpusChristi) == true)
                return true;
            if (IsDateEqual(dateToTest, GoodFriday, (int)variableDaysMask & (int)VariableDays.GoodFriday) == true)
                return true;
            if (IsDateEqual(dateToTest, MaundyThursday, (int)variableDaysMask & (int)VariableDays.MaundyThursday) == true)
                return true;
            if (IsDateEqual(dateToTest, ForthAdvent, (int)variableDaysMask & (int)VariableDays.ForthAdvent) == true)
                return true;
            return false;
        }
        #endregion Methods
    }
}
