/*
 * Shows a vertical, scrollable stack of CbCurveControl rows, and keeps each row's color,
 * description and enabled flag in lists that run parallel to the rows. Setting Count creates or
 * removes rows, re-adds them to Controls in list order, syncs the parallel lists and lays the rows
 * out. When a row reports a change, ColorValueChangedEvent copies it into the colors list and
 * raises ColorChanged with the row index. Load, SizeChanged and, in design mode, a 500 ms timer
 * push the stored colors back onto the rows. The nested type converter lets a property grid expand
 * the control's properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using RennoMex.CommonLib;

namespace RennoMex.AlsaRa
{
    [Serializable()]
    [TypeConverter(typeof(CbColorListControl.CbColorListControlTypeConverter))]
    public partial class CbColorListControl : UserControl
    {
        /// <summary>
        /// Raised with the row's index and its new color each time a row reports a change through
        /// ColorValueChangedEvent.
        /// </summary>
        public event ColorValueChangedDelegate ColorChanged;

        /// <summary>
        /// Row count last assigned through Count; GetCurveIndex scans exactly this many rows.
        /// </summary>
        private int count;
        private List<CbCurveControl> ColorList = new List<CbCurveControl>();
        /// <summary>
        /// colors, description and enabledlist hold the state of row i at index i;
        /// ChangeNumOfControls keeps them the same length as ColorList.
        /// </summary>
        private List<Color> colors;
        private List<string> description;
        private List<bool> enabledlist;
        /// <summary>
        /// Height of each row's color area; rows are stacked colorheight + 5 pixels apart, so the
        /// default gives a 30-pixel pitch.
        /// </summary>
        private int colorheight = 25;

        public int Count
        {
            get { return count; }
            // The rows must exist before ChangeColorHeight runs, because it only updates rows
            // already in ColorList.
            set { count = value; ChangeNumOfControls(count); ChangeColorHeight(); }
        }

        public int ColorHeight
        {
            get { return colorheight; }
            set { colorheight = value; ChangeColorHeight(); }
        }

        public CbColorListControl()
        {
            InitializeComponent();
        }

        public CbCurveControl this[int index]
        {
            get
            {
                return ColorList[index];
            }
        }

        /// <summary>
        /// Returns the first row whose Description equals descr exactly, or null when no row
        /// matches.
        /// </summary>
        public CbCurveControl this[string descr]
        {
            get
            {
                int idx = GetCurveIndex(descr);
                if (idx < 0)
                {
                    return null;
                }
                return ColorList[idx];
            }
        }

        private int GetCurveIndex(string descr)
        {
            for (int idx = 0; idx < count; idx++)
            {
                if (ColorList[idx].Description == descr)
                {
                    return idx;
                }
            }
            return -1;
        }

        private void ChangeColorHeight()
        {
            foreach (CbCurveControl cv in ColorList)
            {
                cv.ColorHeight = colorheight;
            }
        }

        /// <summary>
        /// Places row i at (colorheight + 5) * i + 5, shifted up by a share of the overflow that
        /// the scroll bar's position sets.
        /// </summary>
        private void ChangeSizes()
        {
            int n = ColorList.Count;
            Size s = GetTotalSize();
            int vshift = 0;
            if (s.Height>this.Height)
            {
                // Example: 10 rows of height 25 need 305 pixels, so in a 151-pixel control the
                // overflow is 154; with Value 5 and Maximum 10, frac is 0.5, vshift is -77, and
                // row 0 sits at -72.
                double frac = vScrollBar1.Maximum > 0 ? (double)vScrollBar1.Value / vScrollBar1.Maximum : 0;
                double df = s.Height - this.Height;
                vshift = -(int)(frac * df);
            }
            for (int i = 0; i < n; i++)
            {
                ColorList[i].Top = (colorheight + 5) * i + 5+vshift;
            }
        }
 
        /// <summary>
        /// Width is that of the widest row, and height is 5 plus colorheight + 5 per row; for
        /// example, 4 rows at 25 give 125.
        /// </summary>
        private Size GetTotalSize()
        {
            Size s = new Size();
            s.Height = 5;
            foreach (CbCurveControl ctr in ColorList)
            {
                if (ctr.Width > s.Width)
                {
                    s.Width = ctr.Width;
                }
                s.Height += (colorheight + 5);
            }
            return s;
        }

        /// <summary>
        /// Grows the list with new rows that are wired to ColorValueChangedEvent, or drops rows
        /// from the end; then it syncs the parallel lists, reapplies the stored colors and lays out
        /// again.
        /// </summary>
        private void ChangeNumOfControls(int NewCount)
        {
            if (ColorList == null)
            { 
                ColorList = new List<CbCurveControl>();
            }
            int n = ColorList.Count;
            if (NewCount == ColorList.Count)
            {
                return;
            }
            if (NewCount > n)
            {
                for (int i = n; i < NewCount; i++)
                {
                    CbCurveControl c = new CbCurveControl();
                    c.ColorHeight = colorheight;
                    c.SetColorChangedEvent(ColorValueChangedEvent);
                    ColorList.Add(c);
                }
            }
            else
            {
                for (int i = n - 1; i >= NewCount; i--)
                {
                    Controls.Remove(ColorList[i]);
                    ColorList.RemoveAt(i);
                }
            }
            // Removing every row and adding it back keeps Controls in the same order as ColorList.
            foreach (CbCurveControl ctr in ColorList)
            {
                Controls.Remove(ctr);
            }
            for (int i = 0; i < NewCount; i++)
            {
                Controls.Add(ColorList[i]);
            }
            if (colors == null)
            {
                colors = new List<Color>();
            }
            if (description == null)
            {
                description = new List<string>();
            }
            if (enabledlist == null)
            {
                enabledlist = new List<bool>();
            }
            // Existing entries keep their stored values, and only new rows append their own
            // defaults, so shrinking and then growing again starts the re-added rows fresh.
            int cn = colors.Count;
            for (int i = cn; i < NewCount; i++)
            {
                colors.Add(ColorList[i].SelectedColor);
                description.Add(ColorList[i].Description);
                enabledlist.Add(ColorList[i].ControlEnabled);
            } 
            for (int i = cn - 1; i >= NewCount; i--)
            {
                colors.RemoveAt(i);
                description.RemoveAt(i);
                enabledlist.RemoveAt(i);
            }
            // This pushes the stored colors back, so the surviving rows keep the colors held in
            // the cache.
            SetColors(colors);
            ChangeSizes();
        }

        private List<Color> GetColors()
        {
            List<Color> clist = new List<Color>();
            foreach(CbCurveControl cc in ColorList)
            {
                clist.Add(cc.SelectedColor);
            }
            return clist;
        }

        /// <summary>
        /// Copies colors onto the rows up to the shorter of the two lists; a null list leaves the
        /// rows untouched.
        /// </summary>
        private void SetColors(List<Color> clist)
        {
            if (clist == null)
            {
                return;
            }
            int n = clist.Count;
            if (n > ColorList.Count)
            {
                n = ColorList.Count;
            }
            for (int i = 0; i < n; i++)
            {
                ColorList[i].SelectedColor = clist[i];
            }
        }

        private void SetDescriptions(List<string> dlist)
        {
            if (dlist == null)
            {
                return;
            }
            int n = dlist.Count;
            if (n > ColorList.Count)
            {
                n = ColorList.Count;
            }
            for (int i = 0; i < n; i++)
            {
                ColorList[i].Description = dlist[i];
            }
        }

        private void SetEnabledList(List<bool> elist)
        {
            if (elist == null)
            {
                return;
            }
            int n = elist.Count;
            if (n > ColorList.Count)
            {
                n = ColorList.Count;
            }
            for (int i = 0; i < n; i++)
            {
                ColorList[i].ControlEnabled = elist[i];
            }
        }
        private void UpdateControls()
        {
            ChangeSizes();
            SetColors(colors);
        }

        /// <summary>
        /// The colors cache is updated as well, because Load, SizeChanged and the design-mode timer
        /// reapply it and would otherwise restore the old color.
        /// </summary>
        public void SetColor(int Index, Color color)
        {
            ColorList[Index].SelectedColor = color;
            colors[Index] = color;
        }

        public void SetDescription(int Index, string Descr)
        {
            ColorList[Index].Description = Descr;
        }

        public void SetEnabled(int Index, bool En)
        {
            ColorList[Index].ControlEnabled=En;
        }
        #region Events

        /// <summary>
        /// Finds the row's position by reference, stores its new color and enabled flag, and then
        /// notifies listeners.
        /// </summary>
        private void ColorValueChangedEvent(CbCurveControl control)
        {
            int idx = ColorList.IndexOf(control);
            colors[idx] = control.SelectedColor;
            enabledlist[idx] = control.ControlEnabled;
            if (ColorChanged != null)
            {
                ColorChanged(idx, control.SelectedColor);
            }
        }

        private void CbColorListControl_SizeChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        private void CbColorListControl_Load(object sender, EventArgs e)
        {
            SetColors(colors);
            // The timer runs only in the designer, where it reapplies the stored colors every 500
            // ms.
            if (DesignMode)
            {
                timer1.Enabled = true;
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            SetColors(colors);
        }

        private void vScrollBar1_Scroll(object sender, ScrollEventArgs e)
        {
            ChangeSizes();
        }

        /// <summary>
        /// The scroll bar is shown only when the rows are taller than the control. Maximum is set
        /// to the row count with LargeChange 1, so Value can reach Maximum and the fraction in
        /// ChangeSizes spans 0 to 1.
        /// </summary>
        private void CbColorListControl_Resize(object sender, EventArgs e)
        {
            if (GetTotalSize().Height > this.Height)
            {
                vScrollBar1.Visible = true;
            }
            else
            {
                vScrollBar1.Visible = false;
            }
            vScrollBar1.Maximum = ColorList.Count;
            vScrollBar1.SmallChange = 1;
            vScrollBar1.LargeChange = 1;
        }
        #endregion
        #region TypeConverter
        public  class CbColorListControlTypeConverter:
            TypeConverter
        {

            // Parameterless constructor 
            public CbColorListControlTypeConverter() : base() 
                { }

            public override bool GetPropertiesSupported(
                    ITypeDescriptorContext context) 
            {
                return true;
            }

            public override PropertyDescriptorCollection GetProperties(
                ITypeDescriptorContext context,
                Object value,
                Attribute[] attributes) 
            {
              // Returns the descriptors of the CbColorListControl type and ignores value and
              // attributes, so every instance exposes the same property set.
              return  TypeDescriptor.GetProperties(typeof(CbColorListControl));
            }
        }
        #endregion
    }
}
