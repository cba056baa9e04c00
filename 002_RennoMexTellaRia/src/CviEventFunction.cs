using System;
using System.Runtime.InteropServices;

namespace RennoMex.TellaRia
{
    /// <summary>
    /// Delegate for control events
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Auto)]
    public delegate int CviEventFunction (int panelHandle, int controlID, CviEvents ereignis, IntPtr callbackData, int eventData1, int eventData2);

}
