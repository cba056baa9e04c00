/*
 * Helpers that link the native thread id of the current thread to a ProcessThread object, using
 * NativeMethods to read the id.
 */
using System;
using System.Diagnostics;

namespace RennoMex.CommonLib
{
    #region Class ThreadUtil
    public static class ThreadUtility
    {
        #region Properties
        public static int CurrentWin32ThreadId
        {
            get { return NativeMethods.GetCurrentWin32ThreadId(); }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Zero stands for the calling thread. Searches the threads of every running process and
        /// returns the first with a matching id; throws InvalidOperationException when none
        /// matches.
        /// </summary>
        public static ProcessThread GetProcessThreadFromWin32ThreadId( int threadIdentifier )
        {
            if ( threadIdentifier == 0 )
                threadIdentifier = NativeMethods.GetCurrentWin32ThreadId();

            foreach ( Process process in Process.GetProcesses() )
            {
                foreach ( ProcessThread thread in process.Threads )
                {
                    if ( thread.Id == threadIdentifier )
                        return thread;
                }
            }
            throw new InvalidOperationException( "No thread matching specified thread Id was found." );
        }
        #endregion Methods
    }
    #endregion Class ThreadUtil
}
