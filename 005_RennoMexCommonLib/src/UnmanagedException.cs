using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace RennoMex.CommonLib
{
    /// <summary>
    /// Exception thrown when an unmanaged (Win32) call failed. It holds the
    /// last Win32 error code at the time the exception has been created.
    /// </summary>
    [Serializable]
    public class UnmanagedException : Exception
    {
        private int errorcode;

        private string message;

        /// <summary>
        /// Gets the last Win32 error code.
        /// </summary>
        public int ErrorCode
        {
            get { return errorcode; }
        }

        /// <summary>
        /// Gets the message of the exception.
        /// </summary>
        public override string Message
        {
            // Only the message set by this class's constructors is returned.
            get { return message; }
        }

        /// <summary>
        /// Default constructor, storing the last Win32 error code.
        /// </summary>
        public UnmanagedException()
        {
            // This reads the last error set by a P/Invoke call with SetLastError on this thread.
            // Construct the exception right after the failing call, before any other such call.
            errorcode = Marshal.GetLastWin32Error();
        }

        /// <summary>
        /// Constructor with a message, storing the last Win32 error code.
        /// </summary>
        /// <param name="exceptionMessage">message of the exception.</param>
        public UnmanagedException(string exceptionMessage)
        {
            errorcode = Marshal.GetLastWin32Error();
            message = exceptionMessage;
        }

        /// <summary>
        /// Constructor with a message and a low level exception, storing the last Win32 error code.
        /// </summary>
        /// <param name="exceptionMessage">message of the exception.</param>
        /// <param name="lowlevelException">exception raised at a lower level.</param>
        public UnmanagedException(string exceptionMessage, Exception lowlevelException)
        {
            errorcode = Marshal.GetLastWin32Error();
            message = exceptionMessage;
        }

        /// <summary>
        /// Constructor used for deserialization.
        /// </summary>
        /// <param name="info">serialization info.</param>
        /// <param name="context">streaming context.</param>
        protected UnmanagedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            errorcode = (int)info.GetValue("ErrorCode", typeof(int));
            // "Message" is the entry written by the base GetObjectData, and "ErrorCode" is written
            // below. The two names must stay in step.
            message = (string)info.GetValue("Message", typeof(string));
        }

        /// <summary>
        /// Stores the error code together with the exception data.
        /// </summary>
        /// <param name="info">serialization info.</param>
        /// <param name="context">streaming context.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ErrorCode", errorcode);
        }

        /// <summary>
        /// Throws an UnmanagedException, if the given Win32 return value is zero.
        /// </summary>
        /// <param name="winReturnValue">return value of a Win32 call.</param>
        public static void CheckAndThrowException(int winReturnValue)
        {
            // This fits Win32 calls that return zero on failure.
            if (winReturnValue == 0)
            {
                throw new UnmanagedException();
            }
        }
    }
}
