/*
 * Four ints in declared order Top, Left, Height, Width, kept by sequential layout for marshaling.
 */
using System.Runtime.InteropServices;

namespace RennoMex.TellaRia
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct Rect
    {
        public int Top;
        public int Left;
        public int Height;
        public int Width;
    }
}
