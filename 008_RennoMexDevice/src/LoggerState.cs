/*
 * Holds the device memory's status flags and a per-logger status indexed by logger number. That
 * status covers active, configured, enough memory, fill percentage and last logged time. In the
 * base class ReadActiveStates, ReadStatus and ReadStatusAsync are empty, so the values stay at
 * their defaults unless a subclass fills them. A subclass must call InitLoggerState before any
 * per-logger getter, because the arrays are null until then.
 */
using System;
using RennoMex.CommonLib;
using RennoMex.DebugLib;
using RennoMex.Interface;

namespace RennoMex.Device
{
    public class LoggerState
    {
        /// <summary>
        /// Signature of the delegate kept in ReadStatusCallback; it receives the communication
        /// exception.
        /// </summary>
        public delegate void LoggerStatusReadCallback(Exception communicationException);

        /// <summary>
        /// This class never assigns these flags, so each reads false until a subclass sets it.
        /// </summary>
        protected Boolean memoryAvailable;
        protected Boolean memoryWriteable;
        protected Boolean memoryMounted;
        protected Boolean memoryReady;
        protected Boolean memoryClosing;
        protected Boolean memoryInvalid;
        protected Boolean memoryOK;

        protected LoggerStatusReadCallback readstatuscallback;

        /// <summary>
        /// Parallel arrays indexed by LoggerIndex, all of length numloggers once they are
        /// allocated.
        /// </summary>
        protected Boolean[] activestates;
        protected Boolean[] configurated;
        protected Boolean[] enoughmemory;
        protected Double[] memorypercent;
        protected DateTime[] lastloggedtimes;

        protected RennoMex.CommonLib.DeviceTypeEnum devicetype;

        public LoggerStatusReadCallback ReadStatusCallback { get { return readstatuscallback; } set { readstatuscallback = value; } }

        public DeviceTypeEnum DeviceType { get { return devicetype; } set { devicetype = value; } }

        /// <summary>
        /// Defaults to 7 but allocates nothing; only InitLoggerState creates arrays of this length.
        /// </summary>
        protected int numloggers = 7;

        public LoggerState()
        {
        }

        public LoggerState(ThreadToolStripProgressBar ProgressBar)
        {
        }

        /// <summary>
        /// Allocates all five arrays with NumLoggers entries, marks every logger inactive at 0 %
        /// and sets the 1970 time. The loop leaves configurated and enoughmemory untouched, so they
        /// keep the default false. Calling it again discards the earlier state.
        /// </summary>
        protected virtual void InitLoggerState(int NumLoggers)
        {
            numloggers = NumLoggers;
            activestates = new Boolean[numloggers];
            configurated = new Boolean[numloggers];
            enoughmemory = new Boolean[numloggers];
            memorypercent = new Double[numloggers];
            lastloggedtimes = new DateTime[numloggers];
            for (int i = 0; i < numloggers; i++)
            {
                activestates[i] = false;
                memorypercent[i] = 0.0;
                lastloggedtimes[i] = RennoMex.CommonLib.TimeZoneClass.DateTime1970;
            }
        }

        public virtual void ReadActiveStates(RennoMex.Interface.DeviceInfo DeviceInfo, BusSystem bussystem)
        {
        }

        public virtual void ReadStatus(RennoMex.Interface.DeviceInfo DeviceInfo, BusSystem bussystem)
        {
        }

        public virtual void ReadStatusAsync(RennoMex.Interface.DeviceInfo DeviceInfo, BusSystem bussystem)
        {
        }


        // Prozentuale Belegung des Speichers
        public virtual double GetMemoryPercent(int LoggerIndex)
        {
            // Clamps the stored value to 0..100; for example, 120.5 gives 100 and -3 gives 0.
            if (memorypercent[LoggerIndex] < 0.0) return 0.0;
            if (memorypercent[LoggerIndex] > 100.0) return 100.0;
            return memorypercent[LoggerIndex];
        }

        // Zeitpunkt des zuletzt gespeicherten Messwerts (lt. Infospeicher)
        public DateTime GetLastDateTime(int LoggerIndex)
        {
            // The 1970 time means nothing has been logged. It is returned unconverted so it stays
            // equal to TimeZoneClass.DateTime1970, while any other time goes through
            // TimeZoneClass.GetLocalTime.
            if (RennoMex.CommonLib.TimeZoneClass.DateTime1970 == lastloggedtimes[LoggerIndex])
            {
                return RennoMex.CommonLib.TimeZoneClass.DateTime1970;
            }
            DateTime timegmt = RennoMex.CommonLib.TimeZoneClass.GetLocalTime(lastloggedtimes[LoggerIndex]);
            return timegmt;
        }
        // Ist der jeweilige Logger aktiv?
        public Boolean IsActive(int LoggerIndex)
        {
            return activestates[LoggerIndex];
        }
        // Ist der jeweilige Logger konfiguriert?
        public Boolean IsConfigured(int LoggerIndex)
        {
            return configurated[LoggerIndex];
        }
        // reicht der Speicher fuer den jeweiligen Logger aus?
        public Boolean HasEnoughMemory(int LoggerIndex)
        {
            return enoughmemory[LoggerIndex];
        }
        // Sind keine Fehler mehr zu erwarten?
        public Boolean IsMemoryOK()
        {
            return memoryOK;
        }

        public Boolean IsMemoryAvailable()
        {
            return memoryAvailable;
        }

        public Boolean IsMemoryWriteable()
        {
            return memoryWriteable;
        }

        public Boolean IsMemoryMounted()
        {
            return memoryMounted;
        }

        public Boolean IsMemoryReady()
        {
            return memoryReady;
        }

        public Boolean IsMemoryClosing()
        {
            return memoryClosing;
        }

        public Boolean IsMemoryInvalid()
        {
            return memoryInvalid;
        }
    }
}
