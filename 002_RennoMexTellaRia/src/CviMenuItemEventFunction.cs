/*
 * Stdcall menu item callback; unlike the menu callback, panelHandle comes last, so argument order
 * matters.
 */
using System;
using System.Runtime.InteropServices;

namespace RennoMex.TellaRia
{
    [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Auto)]
    public delegate void CviMenuItemEventFunction(int menuBarHandle, int menuItemID, IntPtr callbackData, int panelHandle);

}
