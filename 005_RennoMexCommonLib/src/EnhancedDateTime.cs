using System;

namespace RennoMex.CommonLib
{
    /// <summary>
    /// This is the enhanced datetime class. It wraps a datetime value and provides
    /// routines for truncating, rounding and adding time spans.
    /// </summary>
    public class EnhancedDateTime
    {
		#region variables

        /// <summary>
        /// This starts as DateTime.MinValue until a constructor or the property sets it.
        /// </summary>
        DateTime datetimevalue = new DateTime();

        /// <summary>
        /// This stays default(TimeSpanType) unless a constructor sets it.
        /// </summary>
        private TimeSpanType truncatemode;

        #endregion variables

        // Now implement static members

        #region properties

        #region "Public Properties"

        // Number of millisecs per minute
        public static long MilliSecPerMin
        {
            get { return 60000; }
        }

        // all millisecs of an hour.
        public static long MilliSecPerHour
        {

            get { return 3600000; }
        }

        // ms of a day.
        public static long MilliSecPerDay
        {

            get { return 86400000; }

        }

        // ms of a week.
        public static long MilliSecPerWeek
        {
            // 7 × 86,400,000 = 604,800,000 ms.
            get { return 604800000; }
        }

        // millisecs of 30.42 days.
        public static long MilliSecPerMonth
        {
            // 365 / 12 = 30.4167 days × 86,400,000 = 2,628,000,000 ms. This exceeds int.MaxValue,
            // so it must stay long.
            get { return 2628000000; }

        }

        // Millisecs of 30.5 days
        public static long MilliSecPerMonth4
        {
            // 30.5 × 86,400,000 = 2,635,200,000 ms, which is also above int.MaxValue.
            get { return 2635200000; }

        }

        // property for DateTimeValue
        public DateTime DateTimeValue
        {

            get { return datetimevalue; }

            set { datetimevalue = value; }
        }
        #endregion "Public Properties"

        #endregion properties
        
        #region constructors

        /// <summary>
        /// <see cref="EnhancedDateTime">Default constructor.</see>
        /// </summary>
        public EnhancedDateTime() {;}

        public EnhancedDateTime(DateTime dt)
        {
            this.datetimevalue = dt;
        }

        public EnhancedDateTime(EnhancedDateTime dt)
        {
            this.datetimevalue = dt.DateTimeValue;
            // This copies the mode as well. A null dt throws NullReferenceException on the line
            // above.
            this.truncatemode = dt.truncatemode;
        }

        public EnhancedDateTime(DateTime dt, TimeSpanType truncMode)
        {
            this.datetimevalue = dt;
            this.truncatemode = truncMode;
        }

        #endregion constructors

        #region publicmethods
        /// <summary>
        /// Get the starting and stoping time for a specific range
        /// </summary>
        /// <param name="truncStart">Returning the truncated datetime value.</param>
        /// <param name="truncEnd">  Returning the truncated datetime value.</param>

        public static void GetTruncatedRange(ref DateTime truncStart,
                                             ref DateTime truncEnd,
                                             TimeSpanType truncMode)
        {
            // With None, both ref arguments are left unchanged.
            if (truncMode == TimeSpanType.None)
                return;

            //local time to calculate truncated starting and end_time
            truncStart = Truncate(truncMode, truncStart);

            // The end is one step after the truncated start. The incoming truncEnd is ignored,
            // e.g. Hour: 10:47:12 gives 10:00:00 to 11:00:00.
            truncEnd = Add(truncMode, truncStart, 1);

        }


		/// <summary>
        /// Get the starting and stoping time for a specific range
        /// </summary>
        /// <param name="truncStart">Returning the truncated datetime value.</param>
        /// <param name="truncEnd">  Returning the truncated datetime value.</param>
        public static void GetTruncatedLocalRange(ref DateTime truncStart,
                                                  ref DateTime truncEnd,
                                                  TimeSpanType truncMode)
        {

            if (truncMode == TimeSpanType.None)
                return;

            //local time to calculate truncated starting and end_time
            truncStart = TruncateLocal(truncMode, truncStart);

            // The step is added to the UTC start that TruncateLocal returns, not to the local
            // value.
            truncEnd = Add(truncMode, truncStart, 1);

        }

        /// <summary>
        /// Get the starting and stoping time for a specific range
        /// </summary>
        /// <param name="truncStart">Returning the truncated datetime value.</param>
        /// <param name="truncEnd">  Returning the truncated datetime value.</param>
        public static void GetRoundedLocalRange(ref DateTime truncStart,
                                                  ref DateTime truncEnd,
                                                  TimeSpanType truncMode)
        {
            if (truncMode == TimeSpanType.None)
                return;

            //local time to calculate truncated starting and end_time
            truncStart = RoundLocal(truncMode, truncStart);

            truncEnd = Add(truncMode, truncStart, 1);
            // The end is rounded again after the step so that it also lands on a boundary.
            truncEnd = RoundLocal(truncMode, truncEnd);
        }

        /// <summary>
        /// Both objects are changed in place and must be non-null. truncEnd's previous value is
        /// discarded.
        /// </summary>
        public static void GetTruncatedLocalRange(ref EnhancedDateTime truncStart,
                                                  ref EnhancedDateTime truncEnd,
                                                  TimeSpanType truncMode)
        {
            if (truncMode == TimeSpanType.None)
                return;

            //local time to calculate truncated starting and end_time
            truncStart.datetimevalue = TruncateLocal(truncMode, truncStart.DateTimeValue);

            truncEnd.datetimevalue = Add(truncMode, truncStart.DateTimeValue, 1);
        }

        /// <summary>
        /// With None, Add returns dtValue unchanged.
        /// </summary>
        public static DateTime Increment(DateTime dtValue, TimeSpanType truncMode)
        {
            return Add(truncMode, dtValue, 1);
        }
		


		/// <summary>
        /// A special increment function with addition of a DateTimeSpan as a
        /// parameter into function. This parameter will only be used,
        /// if no DateTimeSpanType has been specified.
        /// </summary>
        /// <param name="dtValue">value to increment.</param>
        /// <param name="truncMode">time span type to increment by.</param>
        /// <param name="deltaTimeSpan">time span used, if no time span type is given.</param>
        /// <returns>the incremented value.</returns>
        public static DateTime Increment(DateTime dtValue, TimeSpanType truncMode, TimeSpan deltaTimeSpan)
        {
            // deltaTimeSpan is used only for None and ignored for every other mode.
            if (truncMode == TimeSpanType.None)
            {
                return dtValue.Add(deltaTimeSpan);
            }
            else
            {
                return Increment(dtValue, truncMode);
            }
        }

        /// <summary>
        /// This function decrements the value by the given time span.
        /// (E.g. if TimeSpanType is Second -> Add(-1 second).
        /// </summary>
        /// <param name="dtValue">value to decrement.</param>
        /// <param name="timeSpanType">time span type to decrement by.</param>
        private static DateTime Decrement(DateTime dtValue, TimeSpanType timeSpanType)
        {
            return Add(timeSpanType, dtValue, -1);
        }

        /// <summary>
        /// A special decrement function with addition of a TimeSpan as a
        /// parameter into function. This parameter will only be used,
        /// if no DateTimeSpanType has been specified.
        /// </summary>
        /// <param name="dtValue">value to decrement.</param>
        /// <param name="timeSpanType">time span type to decrement by.</param>
        /// <param name="deltaTimeSpan">time span used, if no time span type is given.</param>
        /// <returns>the decremented value.</returns>
        public static DateTime Decrement(DateTime dtValue, TimeSpanType timeSpanType, TimeSpan deltaTimeSpan)
        {
            if (timeSpanType == TimeSpanType.None)
            {
                return dtValue.Subtract(deltaTimeSpan);
            }
            else
            {
                return Decrement(dtValue, timeSpanType);
            }
        }

        /// <summary>
        /// The DateTime constructor without a kind drops milliseconds and sub-millisecond ticks and
        /// gives Kind Unspecified. The other Truncate helpers do the same.
        /// </summary>
        private static DateTime TruncateSecond(DateTime dtValue)
        {
            DateTime retVal;

            retVal = new DateTime(dtValue.Year,
                                    dtValue.Month,
                                    dtValue.Day,
                                    dtValue.Hour,
                                    dtValue.Minute,
                                    dtValue.Second);
            return retVal;
        }

        private static DateTime TruncateMinute(DateTime dtValue)
        {
            DateTime retVal;

            retVal = new DateTime(dtValue.Year,
                                dtValue.Month,
                                dtValue.Day,
                                dtValue.Hour,
                                dtValue.Minute,
                                0);

            return retVal;
        }

        private static DateTime TruncateHour(DateTime dtValue)
        {
            DateTime retVal;

            retVal = new DateTime(dtValue.Year,
                                dtValue.Month,
                                dtValue.Day,
                                dtValue.Hour,
                                0, 0);

            return retVal;
        }

        private static DateTime TruncateDay(DateTime dtValue)
        {
            DateTime retVal;

            retVal = new DateTime(dtValue.Year,
                                dtValue.Month,
                                dtValue.Day,
                                0, 0, 0);

            return retVal;
        }


        private static DateTime TruncateMonth(DateTime dtValue)
        {
            DateTime retVal;

            retVal = new DateTime(dtValue.Year,
                                    dtValue.Month,
                                        1,
                                        0, 0, 0);
            return retVal;
        }


        private static DateTime TruncateYear(DateTime dtValue)
        {
            DateTime retVal;

            retVal = new DateTime(dtValue.Year,
                                    1,
                                    1,
                                    0, 0, 0);
            return retVal;
        }

        /// <summary>
        /// This routine truncates the value according to the given timespan.
        /// </summary>
        /// <param name="dtValue">value to truncate.</param>
        /// <param name="dtTimeSpan">time span to truncate to.</param>
        /// <returns>the truncated value.</returns>
        public static DateTime TruncateTimeSpan(DateTime dtValue, TimeSpan dtTimeSpan)
        {

            // get the timespan which has passed until now
            TimeSpan passedTimeSpan = dtValue.TimeOfDay;

            // only deal with total milliseconds above 1000
            if (dtTimeSpan.TotalMilliseconds < 1000)
            {
                // as we don't have to truncate at all, leave that one.
                return dtValue;
            }

            // calculate the number later to add according to the passesTimeSpan and dtTimeSpan
            long incrementor = (int)(passedTimeSpan.TotalSeconds / dtTimeSpan.TotalSeconds);

            // This is whole intervals since midnight times the interval length. For 10:47:12 with
            // 15 minutes: 38,832 s / 900 = 43.15, so 43 × 900 = 38,700 s, which is 10:45:00.
            TimeSpan newIncTimeSpan = new TimeSpan(dtTimeSpan.Ticks * incrementor);

            // Only the hours, minutes and seconds are taken, so counting restarts at midnight each
            // day. An interval of a day or longer gives a count of 0 and therefore midnight.
            DateTime resultDt = new DateTime(dtValue.Year, dtValue.Month, dtValue.Day,
                                             newIncTimeSpan.Hours,
                                             newIncTimeSpan.Minutes,
                                             newIncTimeSpan.Seconds);

            return resultDt;
        }

        private static DateTime TruncateWeek(DateTime dtValue)
        {
            DayOfWeek dtWeekDay = dtValue.DayOfWeek;
            int weekDay = (int)dtWeekDay;
            DateTime retVal = new DateTime(dtValue.Year, dtValue.Month, dtValue.Day, 0, 0, 0);
            // The week starts on Sunday because DayOfWeek.Sunday is 0. A Wednesday (3) goes back
            // three days, which may cross a month or year boundary.
            retVal = retVal.AddDays(-weekDay);
            return retVal;
        }

        /// <summary>
        /// Static function for truncating. This method can be executed
        /// without creating an instance of this class. This method accepts
        /// any DateTime value and truncates that DateTime value
        /// according to the given TimeSpanType.
        /// </summary>
        /// <param name="truncMode">time span type to truncate to.</param>
        /// <param name="dtValue">value to truncate.</param>
        /// <returns>the truncated value.</returns>
        public static DateTime Truncate(TimeSpanType truncMode,
                                            DateTime dtValue)
        {

            switch (truncMode)
            {
                case TimeSpanType.Second:
                    return TruncateSecond(dtValue);

                case TimeSpanType.Minute:
                    return TruncateMinute(dtValue);

                case TimeSpanType.Hour:
                    return TruncateHour(dtValue);

                case TimeSpanType.Day:
                    return TruncateDay(dtValue);

                case TimeSpanType.Week:
                    return TruncateWeek(dtValue);
                
                case TimeSpanType.Month:
                    return TruncateMonth(dtValue);

                case TimeSpanType.Year:
                    return TruncateYear(dtValue);

            }
            // None, or any unlisted mode, returns the value unchanged with its Kind kept.
            return dtValue;
        }

        /// <summary>
        /// Static Round function
        /// </summary>
        /// <param name="timeSpanType">rounding mode</param>
        /// <param name="datetimeToRound">date time value to round</param>
        /// <returns>the rounded value.</returns>
        public static DateTime Round(TimeSpanType timeSpanType,
                                     DateTime datetimeToRound)
        {
            DateTime roundedDate;

            switch (timeSpanType)
            {
                case TimeSpanType.Second:

                    // Each case adds half a unit and then truncates, so an exact half rounds up:
                    // 10:29:59 gives 10:00:00 for Hour, and 10:30:00 gives 11:00:00.
                    roundedDate = TruncateSecond(datetimeToRound.AddMilliseconds(500));
                    break;
                case TimeSpanType.Minute:
                    roundedDate = TruncateMinute(datetimeToRound.AddSeconds(30));
                    break;
                case TimeSpanType.Hour:
                    roundedDate = TruncateHour(datetimeToRound.AddMinutes(30));
                    break;
                case TimeSpanType.Day:
                    roundedDate = TruncateDay(datetimeToRound.AddHours(12));
                    break;
                case TimeSpanType.Week:
                    roundedDate = TruncateWeek(datetimeToRound.AddDays(3.5d));
                    break;
                case TimeSpanType.Month:
                    // Month and Year add a fixed number of days. In 2023, Jan 17 + 15 days is Feb
                    // 1, which gives February. For Year, Jul 3 (day 184) + 182 days gives 2024,
                    // while Jul 2 stays in 2023.
                    roundedDate = TruncateMonth(datetimeToRound.AddDays(15));
                    break;
                case TimeSpanType.Year:
                    roundedDate = TruncateYear(datetimeToRound.AddDays(182));
                    break;
                default:
                    roundedDate = datetimeToRound;
                    break;
            }

            return roundedDate;
        }

        /// <summary>
        /// Static overload function for truncating. This method can be executed
        /// without creating an instance of this class. This method accepts
        /// any UTC DateTime value and converts that into a local DateTime value.
        /// After that the local datetime value is truncated according to
        /// TimeSpanType. The value is converted back into a
        /// UTC DateTime format and returned from that method.
        /// All samples need to be stored in UTC format in the database.
        /// DateTime value is converted into time zoned DateTime and then
        /// truncated.
        /// </summary>
        /// <param name="truncMode">time span type to truncate to.</param>
        /// <param name="utcDatetime">UTC value to truncate.</param>
        /// <returns>the truncated UTC value.</returns>
        public static DateTime TruncateLocal(TimeSpanType truncMode,
                                                DateTime utcDatetime)
        {
            // In UTC mode the conversions are skipped, and the result is the same as Truncate.
            if (TimeZoneClass.TimeZoneSetting == TimeZoneType.Utc)
            {
                return Truncate(truncMode, utcDatetime);
            }

            // now truncate locally
            DateTime localDataTime = TimeZoneClass.GetLocalTime(utcDatetime);

            // Truncation happens on the local clock. The Unspecified result is treated as local by
            // ToUniversalTime in GetUniversalTime.
            localDataTime = Truncate(truncMode, localDataTime);

            // reconvert that into an timezoned DateTime; means UTC
            utcDatetime = TimeZoneClass.GetUniversalTime(localDataTime);

            return utcDatetime;
        }

        /// <summary>
        /// Static overload function for rounding. This method can be executed
        /// without creating an instance of this class. This method accepts
        /// any UTC DateTime value and converts that into a local DateTime value.
        /// After that the local datetime value is rounded according to
        /// TimeSpanType. The value is converted back into a
        /// UTC DateTime format and returned from that method.
        /// All samples need to be stored in UTC format in the database.
        /// DateTime value is converted into time zoned DateTime and then
        /// rounded.
        /// </summary>
        /// <param name="truncMode">time span type to round to.</param>
        /// <param name="utcDatetime">UTC value to round.</param>
        /// <returns>the rounded UTC value.</returns>
        public static DateTime RoundLocal(TimeSpanType truncMode,
                                                DateTime utcDatetime)
        {
            if (TimeZoneClass.TimeZoneSetting == TimeZoneType.Utc)
            {
                // yupp, that is the way it shall be
                return Round(truncMode, utcDatetime);
            }

            // now round locally
            DateTime localDataTime = TimeZoneClass.GetLocalTime(utcDatetime);

            // Rounding happens on the local clock, with the same Kind handling as TruncateLocal.
            localDataTime = Round(truncMode, localDataTime);

            // reconvert that into an timezoned DateTime; means UTC
            utcDatetime = TimeZoneClass.GetUniversalTime(localDataTime);

            return utcDatetime;
        }

        /// <summary>
        /// Truncate the stored datetime to truncMode.
        /// use method overload Truncate();
        /// </summary>
        /// <param name="truncMode">time span type to truncate to.</param>
        /// <returns>the truncated value.</returns>
        public DateTime Truncate(TimeSpanType truncMode) {
            return Truncate(truncMode, datetimevalue);
        }
        
        /// <summary>
        /// Truncate the stored datetime to truncMode.
        /// Overloads Truncate(truncMode).
        /// </summary>
        /// <returns>return a truncated datetime</returns>
        public DateTime Truncate()
        {
            // This uses the stored mode from the constructor.
            return this.Truncate(this.truncatemode);
        }

        /// <summary>
        /// Adds a timespan (in steps) to the given datetime value.
        /// </summary>
        /// <param name="truncMode">TimeSpantype type of this member.</param>
        /// <param name="dtValue">date time value.</param>
        /// <param name="numSteps">Number of steps to add to the datetimevalue.</param>
        /// <returns>the resulting value.</returns>
        public static DateTime Add(TimeSpanType truncMode, DateTime dtValue, int numSteps)
        {

            if (dtValue == DateTime.MaxValue)
            {
                // Only the exact MaxValue is rejected here. Other values near the end can still
                // make the Add calls below throw ArgumentOutOfRangeException.
                throw new ArgumentOutOfRangeException("dtValue", "DateTime must not exceed DateTime.MaxValue");
            }

                switch (truncMode)
                {
                    case TimeSpanType.Second:
                        return dtValue.AddSeconds(numSteps);
                        
                    case TimeSpanType.Minute:
                        return dtValue.AddMinutes(numSteps);
                        
                    case TimeSpanType.Hour:
                        return dtValue.AddHours(numSteps);
                        
                    case TimeSpanType.Day:
                        return dtValue.AddDays(numSteps);
                        
                    case TimeSpanType.Week:
                        return dtValue.AddDays(7 * numSteps);
                        
                    case TimeSpanType.Month:
                        // AddMonths clamps to the last day of the target month, e.g. Jan 31 + 1
                        // gives Feb 28 or Feb 29. Values truncated to day 1 never clamp.
                        return dtValue.AddMonths(numSteps);
                        
                    case TimeSpanType.Year:
                        return dtValue.AddYears(numSteps);
                        
                }
                // For None, numSteps is ignored.
                return dtValue;
        }
		#region "Helper function for Histgraph.cs"

        public static int GetDaysOfMonth(DateTime dtValue)
        {
            // DateTime.Month is always 1 to 12, so the default branch is not reached from a
            // DateTime.
            switch (dtValue.Month)
            { 
                case 2: // feb?
                    // The checks run from 400 to 100 to 4 so that each rule overrides the next:
                    // 2000 gives 29, 1900 gives 28, 2024 gives 29.
                    if (dtValue.Year % 400 == 0)
                    {
                        return 29;

                    }else if (dtValue.Year % 100 == 0){
                        return 28;

                    }else if (dtValue.Year % 4 == 0){
                        return 29;

                    }else{
                        return 28;

                    }

                case 4:
                case 6:
                case 9:
                case 11:
                    return 30;

                case 1:
                case 3:
                case 5:
                case 7:
                case 8:
                case 10:
                case 12:
                    return 31;
                
                default:
                    return 0;
            }
        }


        public static int GetDaysOfYear(DateTime dtValue)
        {
            // This uses the same Gregorian rule as February above: 2000 gives 366, 1900 gives 365.
            if (dtValue.Year % 400 == 0)
            {
                return 366;

            }
            else if (dtValue.Year % 100 == 0)
            {
                return 365;

            }
            else if (dtValue.Year % 4 == 0)
            {
                return 366;

            }
            else
            {
                return 365;

            }
        }

        public static TimeSpan GetTimeSpan(DateTime startDateTime,
                                            DateTime stopDateTime,
                                            TimeSpanType truncMode)
        {

            // Month and Year use the lengths of startDateTime's month and year. stopDateTime
            // matters only in the default branch.
            int days = GetDaysOfMonth(startDateTime);
            int leap = GetDaysOfYear(startDateTime);
            switch (truncMode)
            {
                case TimeSpanType.Second:
                    return new TimeSpan(0, 0, 1);
                case TimeSpanType.Minute:
                    return new TimeSpan(0, 1, 0);
                case TimeSpanType.Hour:
                    return new TimeSpan(1, 0, 0);
                case TimeSpanType.Day:
                    return new TimeSpan(24, 0, 0);
                case TimeSpanType.Week:
                    return new TimeSpan(24 * 7, 0, 0);
                case TimeSpanType.Month:
                    // An hour count above 24 is valid here. For example, February 2024 gives 29 ×
                    // 24 = 696 hours.
                    return new TimeSpan(days * 24, 0, 0);
                case TimeSpanType.Year:
                    return new TimeSpan(leap * 24, 0, 0);

                default:
                    return stopDateTime - startDateTime;
            }

        }
        #endregion "Helper function for Histgraph.cs"

        /// <summary>
        /// Adds a timespan (in steps) to the given datetime value.
        /// This is a non static version relying on member DateTimeValue.
        /// </summary>
        /// <param name="truncMode">TimeSpanType type of this member.</param>
        /// <param name="numSteps">Number of steps to add to the dateimevalue</param>
        /// <returns>the resulting value.</returns>
        public DateTime Add(TimeSpanType truncMode, int numSteps)
        {

            return Add(truncMode, this.datetimevalue, numSteps);
        }

        /// <summary>
        /// Adds a time value to the given DateTimeValue.
        /// </summary>
        /// <param name="deltaTimeSpan">time span to add.</param>
        /// <returns>the resulting value.</returns>
        public DateTime Add(TimeSpan deltaTimeSpan)
        {
            // This returns a new value and leaves the instance unchanged.
            return this.datetimevalue.Add(deltaTimeSpan);
        }

        /// <summary>
        /// adds a number of steps on the owned DateTimeValue.
        /// ne non static Addition.
        /// </summary>
        /// <param name="numSteps">Number of steps to add to the current dateimevalue</param>
        /// <returns>the resulting value.</returns>
        public DateTime Add(int numSteps)
        {

            return this.Add(truncatemode, numSteps);
        }

        /// <summary>
        /// addition of selectable numsteps of time span type.
        /// The difference between Add and AddValue is that value will be
        /// changed here.
        /// </summary>
        /// <param name="numSteps">Number of steps to add</param>
        /// <param name="deltaTimeSpan">Optional value, when TimeSpanType is Undefined</param>
        public void AddValue(int numSteps, TimeSpan deltaTimeSpan)
        {

            // Unlike Add, this overwrites the stored value.
            if (truncatemode != TimeSpanType.None)
            {
                datetimevalue = Add(truncatemode, datetimevalue, numSteps);
            }
            else
            {

                // If numSteps is zero, the value is left unchanged. Otherwise deltaTimeSpan is
                // applied once for each step, |numSteps| times.
                if (numSteps > 0)
                {
                    // we don't have a fix value, so we need to iterate through the steps
                    // and add the timespan for each step seperately.
                    for (int i = 0; i < numSteps; i++)
                    {
                        datetimevalue = this.Add(deltaTimeSpan);
                    }

                }
                else if (numSteps < 0)
                {
                    // means subtraction
                    for (int i = numSteps; i < 0; i++)
                    {
                        datetimevalue = this.Add(-deltaTimeSpan);
                    }
                }
                
            }
            
            

        }


        #region static date helper routines form Steema2006.
        /// <summary>
        /// The day arrays are indexed from Sunday = 0, the same as DayOfWeek.
        /// </summary>
        private static string[] EnglDaysOfWeek = new string[] {"Sunday","Monday","Tuesday","Wednesday","Thursday","Friday","Saturday"};								
		private static string[] GermDaysOfWeek = new string[] {"Sonntag","Montag","Dienstag","Mittwoch","Donnerstag","Freitag","Samstag"};
		private static string[] FrenchDaysOfWeek = new string[]{"Dimanche","Lundi","Mardi","Mercredi","Jeudi","Vendredi","Samedi"};
		private static string[] EnglMonthOfYear = new string[]{"January","February","March","April","May","June", 
																 "July","August","September","October","November","December"};
		private static string[] GermMonthOfYear = new string[]{"Januar","Februar","März", "April","Mai","Juni","Juli",
																 "August","September","Oktober","November","Dezember"};
		/// <summary>
		/// Each French month name carries a trailing space, and callers receive it as part of the
		/// name.
		/// </summary>
		private static string[] FrenchMonthOfYear = new string[]{"Janvier ","Février ","Mars ","Avril ",
																	   "Mai ","Juin ","Juillet ",
																	   "Août ","Septembre ","Octobre ",
																	   "Novembre ","Décembre "};
		private static string[] AbbrMonthsOfYear = new string[]{"Jan","Feb","Mar","Apr","May","Jun", 
																  "Jul","Aug","Sept","Oct","Nov","Dec"};

        /// <summary>
        /// Aquire a propper month of year in desired language;
        /// </summary>
        /// <param name="monthOfYear">month of year, 1 to 12.</param>
        /// <param name="languageType">desired language.</param>
        /// <returns>name of the month.</returns>
		public static string DetermineMonthOfYear(int monthOfYear, LanguageType languageType)
		{
			// Out-of-range months return the number as text instead of throwing.
			if (monthOfYear < 1) return monthOfYear.ToString();
			if (monthOfYear > 12) return monthOfYear.ToString();
			switch(languageType)
			{
				case LanguageType.German:
					return GermMonthOfYear[monthOfYear-1];
				case LanguageType.French:
					return FrenchMonthOfYear[monthOfYear-1];
				// Spanish and any other language get the English names.
				case LanguageType.Spanish:
				default:
					return EnglMonthOfYear[monthOfYear-1];
			}
		}

        /// <summary>
        /// Aquire a propper day of week in desired language;
        /// </summary>
        /// <param name="dayOfWeek">day of week, 0 (sunday) to 6.</param>
        /// <param name="languageType">desired language.</param>
        /// <returns>name of the day.</returns>
		public static string DetermineDayOfWeek(int dayOfWeek, LanguageType languageType)
		{
			if (dayOfWeek < 0) return dayOfWeek.ToString();
			if (dayOfWeek > 6) return dayOfWeek.ToString();
			switch(languageType)
			{
				case LanguageType.German:
					return GermDaysOfWeek[dayOfWeek];
				case LanguageType.French:
					return FrenchDaysOfWeek[dayOfWeek];
				case LanguageType.Spanish:
				default:
					return EnglDaysOfWeek[dayOfWeek];
			}
		}

        /// <summary>
        /// internal method called from Steema
        /// </summary>
        /// <param name="dayOfWeek">date to determine the day of week of.</param>
        /// <param name="languageType">desired language.</param>
        /// <returns>name of the day.</returns>
		public static string DetermineDayOfWeek(DateTime dayOfWeek, LanguageType languageType)
		{
			// 1970-01-04 is a Sunday, so whole days mod 7 give 0 for Sunday. For example,
			// 1970-01-07 gives 3, which is Wednesday. Time of day does not matter.
			DateTime BaseDate = new DateTime(1970,1,4); // sunday
			TimeSpan ts = dayOfWeek.Subtract(BaseDate);
			int days = ts.Days % 7;	// Weekday is 0,...6
            // use now
			return DetermineDayOfWeek(days, languageType);
		}

        /// <summary>
        /// give abbreviated month of year text
        /// </summary>
        /// <param name="monthOfYear">month of year, 1 to 12.</param>
        /// <returns>abbreviated name of the month.</returns>
        public static string MonthOfYearAbbreviated(int monthOfYear)
        {
            if (monthOfYear < 1) return monthOfYear.ToString();
            if (monthOfYear > 12) return monthOfYear.ToString();
            return AbbrMonthsOfYear[monthOfYear - 1];
        }

        /// <summary>
        /// this function calculates if the passed year in yearDateTime is a leap year
        /// </summary>
        /// <param name="yearDateTime">date holding the year to check.</param>
        /// <returns>true, if the year is a leap year.</returns>
        public static bool IsLeapYear(DateTime yearDateTime)
        {
            // For example, 2024 is a leap year, 1900 is not, and 2000 is.
            bool itsLeapYear = yearDateTime.Year % 4 == 0;
            bool DIV100 = yearDateTime.Year % 100 == 0;
            bool DIV400 = yearDateTime.Year % 400 == 0;

            if (itsLeapYear == true)
            {
                if (DIV100 == true)
                    // century years are leap years only if divisible by 400
                    return DIV400;
                
                return true;
                 
            }
            else
                return false;

        }

        /// <summary>
        /// Determine the internal used truncmode of a given time range.
        /// </summary>
        /// <param name="startDateTime">start of the range.</param>
        /// <param name="endDateTime">end of the range.</param>
        /// <returns>the time span type of the range.</returns>
        public static TimeSpanType GetTruncateMode(DateTime startDateTime,
                                                   DateTime endDateTime)
        {

            TimeSpan incrementValue = endDateTime.Subtract(startDateTime); 

            // bMinutes includes bSeconds and bHour includes bMinutes. bHour needs the same hour at
            // both ends and whole hours.
            bool bSeconds = (startDateTime.Second == 0) && (endDateTime.Second == 0);
            bool bMinutes = (startDateTime.Minute == 0) && (endDateTime.Minute == 0) && (bSeconds);
            bool bHour = (startDateTime.Hour == endDateTime.Hour) && (bMinutes);

            // One second needs no alignment. Shorter spans are tested first.
            if (incrementValue.TotalSeconds == 1)
                return TimeSpanType.Second;

            // A one-minute range with non-zero seconds falls through to the later checks and ends
            // as None.
            if (incrementValue.TotalMinutes == 1)
                if (bSeconds)
                    return TimeSpanType.Minute;

            if (incrementValue.TotalHours == 1)
                if (bMinutes)
                    return TimeSpanType.Hour;

            if (incrementValue.TotalDays == 1)
                if (bHour)
                    return TimeSpanType.Day;

            // A week must start on a Sunday, matching TruncateWeek.
            if ((incrementValue.TotalDays == 7) && (((int)startDateTime.DayOfWeek) == 0))
            {
                if (bHour)
                    return TimeSpanType.Week;

            }


            // A month runs from day 1 to day 1 over 28 to 31 days.
            if ((startDateTime.Day == 1) && (endDateTime.Day == 1))
                if ((incrementValue.TotalDays > 27) && (incrementValue.TotalDays < 32))
                    if (bHour)
                        return TimeSpanType.Month;

            // A year runs from Jan 1 to Jan 1 over 364 to 366 days.
            if ((startDateTime.DayOfYear == 1) && (endDateTime.DayOfYear == 1))
                if ((incrementValue.TotalDays > 363) && (incrementValue.TotalDays < 367))
                    if (bHour)
                        return TimeSpanType.Year;

            return TimeSpanType.None;
        }


        #endregion static date helper routines form Steema2006
        #endregion publicmethods
    }
}
