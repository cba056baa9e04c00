using System;

namespace RennoMex.CommonLib
{
    /// <summary>
    /// This class provides a modules of common used timezone functions, for
    /// representing data in either universaltime or localtime.
    /// This class is a static class, as we want to have that accross all the application
    /// data in that time zone and not only for one specific object.
    /// </summary>
    public static class TimeZoneClass
    {
        #region Public Static Members

        /// <summary>
        /// Property getting and setting the zone type.
        /// </summary>
        public static TimeZoneType TimeZoneSetting
        {
            get { return timezonesetting; }
            // This is static and applies process-wide, to every Local conversion in
            // EnhancedDateTime as well as here. It defaults to Utc.
            set { timezonesetting = value; }
        }

        /// <summary>
        /// Determine the number of millseconds per day
        /// </summary>
        public static long MillisecondsPerDay
        {
            get
            {
                // 24 × 60 × 60 × 1000 = 86,400,000 ms.
                return 86400000L;
            }

        }

        /// <summary>
        /// A fix value representing DateTime.2106. This is the largest date time
        /// supported in current microprocessor limitations (unit is 32bit).
        /// This value is used to determine for tarif types, that a specific tarif
        /// does not have an undo action. Thus, valid to value should be this date.
        /// </summary>
        public static DateTime DateTime2106
        {
            get { return datetime2106; }
        }

        /// <summary>
        /// A fix value representing DateTime.1970. The current Unix date, expressed
        /// with uint value.
        /// </summary>
        public static DateTime DateTime1970
        {

            get { return datetime1970; }

        }

        /// <summary>
        /// A fix value representing DateTime.2000. The current Y2K date, expressed
        /// with uint value.
        /// </summary>
        public static DateTime DateTime2000
        {

            get { return datetime2000; }

        }

        /// <summary>
        /// A fix value representing DateTime.3000. A fix value for eversince.
        /// </summary>
        public static DateTime DateTime3000
        {

            get { return datetime3000; }

        }


        #endregion // Public Static Members

        #region Private Static Members

        private static readonly DateTime datetime1970 = new DateTime(1970, 01, 01);

        /// <summary>
        /// This is 4,291,747,200 s after 1970, still below uint.MaxValue (4,294,967,295).
        /// </summary>
        private static readonly DateTime datetime2106 = new DateTime(2106, 01, 01);

        private static readonly DateTime datetime2000 = new DateTime(2000, 01, 01);

        /// <summary>
        /// This lies beyond the uint timestamp range, so it cannot be converted by
        /// GetTimeStampFromDateTime.
        /// </summary>
        private static readonly DateTime datetime3000 = new DateTime(3000, 01, 01);

        /// <summary>
        /// the current timezone, which is applied to the whole application
        /// all displayed date time(s)
        /// </summary>
        private static TimeZoneType timezonesetting = TimeZoneType.Utc;

        #endregion // Private Static Members
        
        #region Public Static Methods

        /// <summary>
        /// Method returning DateTime value from an UTC timestamp.
        /// </summary>
        /// <param name="timeStamp">uint, timestamp to convert.</param>
        /// <returns>DateTime, returns a DateTime value</returns>
        [CLSCompliant(false)]
        public static DateTime GetDateTimeFromTimeStamp(uint timeStamp)
        {
            // The result has Kind Unspecified. GetLocalTime then treats it as UTC through
            // ToLocalTime.
            DateTime dtReturn = new DateTime(1970, 01, 01, 0, 0, 0, 0);
            dtReturn = dtReturn.AddSeconds(timeStamp);
            return dtReturn;
        }

        /// <summary>
        /// Method returning UTC timestamp converting a DateTimeValue into UTC time stamp.
        /// Reference is Jan 1st 1970.
        /// </summary>
        /// <param name="dateTimeValue">Date time value of whatever time</param>
        /// <returns>UTC timestamp from 1970.</returns>
        [CLSCompliant(false)]
        public static uint GetTimeStampFromDateTime(DateTime dateTimeValue)
        {
            DateTime refDate = new DateTime(1970, 01, 01, 0, 0, 0, 0);
            // Kind is ignored by the subtraction, and the cast drops fractional seconds.
            return (uint)(dateTimeValue - refDate).TotalSeconds;
        }



        /// <summary>
        /// Takes the given UTC date time value and converts it according to the current
        /// system setting of the time zone into DateTime value.
        /// </summary>
        /// <param name="utcDateTime">The given UTC date time value to convert</param>
        /// <returns>DateTime value.</returns>
        public static DateTime GetLocalTime(DateTime utcDateTime)
        {

            // for now, all time series use UTC
            if (TimeZoneSetting == TimeZoneType.Utc)
            {
                // In UTC mode the value and its Kind are returned as given.
                return utcDateTime;
            }

            
            // convert UTC to local time
            return utcDateTime.ToLocalTime();
        }

        /// <summary>
        /// Takes the given local date time value and converts it according to the current
        /// system setting of the time zone into UniversalTime value.
        /// </summary>
        /// <param name="localDateTime">Local date time value.</param>
        /// <returns>The converted date time value.</returns>
        public static DateTime GetUniversalTime(DateTime localDateTime)
        {

            // for now, all time series use UTC
            if (TimeZoneSetting == TimeZoneType.Utc)
            {
                return localDateTime;
            }

            // ToUniversalTime treats an Unspecified value as local and leaves a Utc value
            // unchanged.
            return localDateTime.ToUniversalTime();

        }

        /// <summary>
        /// Takes the given UTC time stamp and converts it according to the current
        /// system setting of the time zone into local time stamp value.
        /// </summary>
        /// <param name="utcTimeStamp">UTC time stamp to convert.</param>
        /// <returns>Converted UTC time into a local time stamp from 1970.</returns>
        [CLSCompliant(false)]
        public static uint GetLocalTimeStamp(uint utcTimeStamp)
        {
            DateTime utcTime = GetDateTimeFromTimeStamp(utcTimeStamp);
            // The Unspecified value from the timestamp is read as UTC by ToLocalTime.
            DateTime localTime = GetLocalTime(utcTime);
            return GetTimeStampFromDateTime(localTime);

        }

        /// <summary>
        /// Takes the given local time stamp and converts it according to the current
        /// system setting of the time zone into UTC time stamp value.
        /// </summary>
        /// <param name="localTimeStamp">local time that should be converted.</param>
        /// <returns>converted UTC time stamp.</returns>
        [CLSCompliant(false)]
        public static uint GetUniversalTimeStamp(uint localTimeStamp)
        {

            DateTime localTime = GetDateTimeFromTimeStamp(localTimeStamp);
            // The Unspecified value from the timestamp is read as local by ToUniversalTime.
            DateTime utcTime = GetUniversalTime(localTime);
            return GetTimeStampFromDateTime(utcTime);
        }

        /// <summary>
        /// Determines the sensor time now as local datetime value.
        /// </summary>
        /// <returns>DateTime value.</returns>
        public static DateTime DetermineLocalNow()
        {
            DateTime localDateTime;
            // get current time for real nodes
            localDateTime = GetLocalTime(DateTime.Now.ToUniversalTime());
            return localDateTime;

        }

        /// <summary>
        /// Round a given datetimeValue to a specific interval.
        /// </summary>
        /// <param name="timeValue">the timevalue to round</param>
        /// <param name="intervalSeconds">Interval seconds to round to.</param>
        /// <returns>rounded date time.</returns>
        public static DateTime RoundToInterval(DateTime timeValue, double intervalSeconds)
        {
            // determine seconds of given datetime value
            TimeSpan ts = timeValue - TimeZoneClass.DateTime1970;
            // calculate number of intervals to 
            double intervals = Math.Round(ts.TotalSeconds / intervalSeconds) * intervalSeconds;

            // Intervals count from 1970, not from midnight, so 10:47:12 with 900 s gives 10:45:00.
            // Math.Round rounds halves to even, so 450 s at 900 s gives 0, not 900.
            TimeSpan resultInterval = new TimeSpan((long)Math.Round(intervals * TimeSpan.TicksPerSecond));

            return TimeZoneClass.DateTime1970 + resultInterval;


        }

        #endregion // Public Static Methods


    }
}
