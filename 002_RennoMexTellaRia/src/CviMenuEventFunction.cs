/*
 * Stdcall callback type for menu events; keep the delegate referenced while native code holds it.
 */
using System;
using System.Runtime.InteropServices;

namespace RennoMex.TellaRia
{
    [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Auto)]
    public delegate void CviMenuEventFunction(int panelHandle, int controlID, int MenuItemID, IntPtr callbackData);

}
