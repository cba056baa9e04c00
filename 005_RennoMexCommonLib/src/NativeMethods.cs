/*
 * P/Invoke declarations into kernel32: the Win32 thread id, exposed under another name through
 * EntryPoint, and the performance counter, whose tick difference divided by its frequency gives
 * elapsed seconds.
 */
using System.Runtime.InteropServices;
namespace RennoMex.CommonLib
{
    internal static class NativeMethods
    {
        [DllImport("Kernel32", EntryPoint = "GetCurrentThreadId", SetLastError = false, ExactSpelling = true)]
        public static extern int GetCurrentWin32ThreadId();

        [DllImport("kernel32.dll")]
        public static extern int QueryPerformanceCounter(ref long x);

        [DllImport("kernel32.dll")]
        public static extern int QueryPerformanceFrequency(ref long x);

    }

}
