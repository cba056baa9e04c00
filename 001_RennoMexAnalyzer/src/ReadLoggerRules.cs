using System;
using System.Xml.Serialization;
using RennoMex.CommonLib;


namespace RennoMex.Analyzer
{
    /// <summary>
    /// Settings for the time window read from data loggers. The window is NumberOfPeriods periods
    /// of LoggerTimeSpan, ending at the current rounded period.
    /// </summary>
    public class ReadLoggerRules
    {
        private int numberofperiods;
        /// <summary>
        /// Dauer der für das Auslesen von Datenloggern ausgelesen werden soll
        /// </summary>
        public int NumberOfPeriods
        {
            get { return numberofperiods; }
            set { numberofperiods = value; }
        }

        private TimeSpanType loggertimespan;
        public TimeSpanType LoggerTimeSpan
        {
            get { return loggertimespan; }
            set { loggertimespan = value; }
        }

        private DateTime utcstart = new DateTime();
        public DateTime UtcStart
        {
            get { return utcstart; }
            set { utcstart = value; }
        }

        private DateTime utcstop = new DateTime();
        public DateTime UtcStop
        {
            get { return utcstop; }
            set { utcstop = value; }
        }

        /// <summary>
        /// Sets the stop time to the current time rounded to the local period, and the start time
        /// to NumberOfPeriods periods before it. For example, with a day period and 7 periods, stop
        /// is today's rounded day and start is 7 days earlier. With None or no periods, the
        /// existing times are kept. Both times are UTC.
        /// </summary>
        private void CalcTimeHorizon()
        {
            DateTime dateTime = DateTime.UtcNow;
            if (loggertimespan != TimeSpanType.None && numberofperiods > 0)
            {
                DateTime loggerStop = EnhancedDateTime.RoundLocal(loggertimespan, dateTime);
                utcstop = loggerStop;
                DateTime loggerStart = EnhancedDateTime.Add(loggertimespan, loggerStop, -numberofperiods);
                utcstart = loggerStart;
            }
        }
    }
}
