using System;
using System.Diagnostics;

namespace RennoMex.CommonLib
{
    /// <summary>
    /// Sums the time of several measured spans: Continue starts or resumes, Stop pauses, Reset
    /// clears the sum. Used for the performance figures of the bus, the database and the status
    /// strip.
    /// </summary>
    public class StopWatch
    {
        private Stopwatch watch = new Stopwatch();

        public TimeSpan ElapsedTimeSpan
        {
            get { return watch.Elapsed; }
        }

        public void Continue()
        {
            watch.Start();
        }

        public void Stop()
        {
            watch.Stop();
        }

        public void Reset()
        {
            watch.Reset();
        }
    }
}
