using System;
using System.Drawing;

namespace RennoMex.CommonLib
{
    /// <summary>
    /// Memory graphics for flicker-free painting: drawing goes to MemoryGraphics and Render copies
    /// the picture to the screen. Without a memory bitmap the caller draws directly.
    /// </summary>
    public class BufferGraphics : IDisposable
    {
        private Bitmap memoryBitmap;
        private Graphics memoryGraphics;

        public Graphics MemoryGraphics
        {
            get { return memoryGraphics; }
        }

        public bool CanDoubleBuffer()
        {
            return memoryGraphics != null;
        }

        public void Render(Graphics g)
        {
            if (memoryBitmap != null)
                g.DrawImage(memoryBitmap, 0, 0);
        }

        public void Dispose()
        {
            if (memoryGraphics != null)
                memoryGraphics.Dispose();
            if (memoryBitmap != null)
                memoryBitmap.Dispose();
            memoryGraphics = null;
            memoryBitmap = null;
        }
    }
}
