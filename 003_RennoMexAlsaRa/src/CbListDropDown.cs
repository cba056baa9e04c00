/*
 * A drop-down picker over an array of strings. Clicking the control toggles a ToolStripDropDown
 * that lists StrItems below it. Picking an item, pressing Up or Down in the text box, or typing a
 * substring of an item sets SelectedIndex, which updates the text and raises SelectedItemChangged
 * when the index changes. With TextEditable off, the text box is hidden and OnPaint draws the
 * selected text itself. With it on, typed text that matches no item is kept, and Enter raises
 * TextChanged. OnPaint also draws the arrow button and a focus frame, and AdjustSize keeps the
 * text box, popup and items sized to the control.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using RennoMex.CommonLib;

namespace RennoMex.AlsaRa
{
    public partial class CbListDropDown : UserControl
    {
        private string[] stritems;
        private ToolStripDropDown toolstrip = new ToolStripDropDown();
        /// <summary>
        /// -1 means that no item has been chosen yet.
        /// </summary>
        private int selectedindex = -1;
        private bool texteditable;
        /// <summary>
        /// Set by a key press, so that the next TextChanged is handled as user input instead of a
        /// programmatic change.
        /// </summary>
        private bool editing;
        /// <summary>
        /// Tracks whether the popup is shown, so that a click on the control can toggle it.
        /// </summary>
        private bool popupmenopened;

        public event SelectedItemChanggedDelegate SelectedItemChangged;
        public event TextChanggedDelegate TextChangged;
        public int SelectedIndex
        {
            get { return selectedindex; }
            // Values outside 0..StrItems.Length - 1, or any value while StrItems is null, are
            // ignored. This makes Up at index 0 and Down at the last item do nothing.
            set
            {
                if (stritems != null)
                {
                    if (value >= 0 && value < StrItems.Length)
                    {
                        int osel = selectedindex;
                        selectedindex = value;
                        // The text is rewritten even when the index does not change, but the
                        // repaint and the event happen only when it does.
                        SelectedText.Text = StrItems[selectedindex].ToString();
                        if (osel != selectedindex)
                        {
                            Invalidate();
                            SendSelectedIndexEvent();
                        }
                    }
                }
            }
        }

        public bool TextEditable
        {
            get { return texteditable; }
            set
            {
                // When hidden, the text box no longer shows the text, and OnPaint draws it in its
                // place.
                texteditable = value;
                SetVisibility();
                SelectedText.BackColor = Color.White;
            }
        }

        public override string Text
        {
            get
            {
                return SelectedText.Text;
            }
            set
            {
                SelectedText.Text = value;
            }
        }

        public string[] StrItems
        {
            get { return stritems; }
            set { stritems = value; }
        }

        public CbListDropDown()
        {
            InitializeComponent();
            toolstrip.Items.Clear();
            toolstrip.ItemClicked += new ToolStripItemClickedEventHandler(ToolStripItemClickedEventHandler);
            toolstrip.AutoSize = false;
            toolstrip.Width = SelectedText.Width;
            toolstrip.Height = 100;
            toolstrip.ShowItemToolTips = false;
            SetVisibility();
        }

        private void SendSelectedIndexEvent()
        {
            if (SelectedItemChangged != null)
            {
                SelectedItemChangged(this, new EventArgs());
            }
        }

        private void SendTextChangedEvent()
        {
            if (TextChangged != null)
            {
                TextChangged(this, new EventArgs());
            }
        }

        private void SetVisibility()
        {
            SelectedText.Visible = texteditable;
        }

        /// <summary>
        /// The control height is the text box height plus 6, and the text box leaves a square on
        /// the right for the button. For example, a 16-pixel box gives a height of 22, and a width
        /// of 219 leaves a box 191 wide.
        /// </summary>
        private void AdjustSize()
        {
            this.Height = SelectedText.Height + 6;
            SelectedText.Width = this.Width - this.Height - 6;
            SelectedText.Left = 5;
            SelectedText.Top = 2;

            // AutoSize is switched on briefly to measure the popup's natural size. The width is
            // then widened to at least the control's width and fixed, and every item is stretched
            // to that width.
            toolstrip.AutoSize = true;
            int h = toolstrip.Height;
            int w = toolstrip.Width;
            if (w < this.Width)
            {
                w = this.Width;
            }

            toolstrip.AutoSize = false;
            toolstrip.Height = h;
            toolstrip.Width = w;
            for (int i = 0; i < toolstrip.Items.Count; i++)
            {
                toolstrip.Items[i].AutoSize = false;
                toolstrip.Items[i].Width = w;
                toolstrip.Items[i].Alignment = ToolStripItemAlignment.Left;
                toolstrip.Items[i].TextAlign = ContentAlignment.TopLeft;
                if (i == SelectedIndex)
                {
                    toolstrip.Items[i].Select();
                }
            }
        }

        private void ShowToolStrip()
        {
            // A second click hides an open popup. Otherwise the items are rebuilt from StrItems
            // with the control's font and color, and the popup is shown directly under the
            // control.
            if (popupmenopened)
            {
                toolstrip.Hide();
                popupmenopened = false;
            }
            else
            {
                toolstrip.Items.Clear();
                foreach (string str in stritems)
                {
                    toolstrip.Items.Add(str);
                }
                toolstrip.ForeColor = this.ForeColor;
                toolstrip.Font = this.Font;
                AdjustSize();
                popupmenopened = true;
                toolstrip.Show(this, new Point(0, this.Height));
            }
        }

        private void NavigateTextBox(Keys KeyCode)
        {
            switch (KeyCode)
            {
                case Keys.Up:
                    // Out-of-range results are dropped by the SelectedIndex setter, so the
                    // selection stops at either end.
                    SelectedIndex--;
                    break;
                case Keys.Down:
                    SelectedIndex++;
                    break;
                default:
                    break;
            }
        }

        private void ChangeEnabled()
        {
            // A disabled control gets a light grey background on both itself and the text box, and
            // is repainted.
            SelectedText.Enabled = this.Enabled;
            Color bcol;
            if (this.Enabled)
            {
                bcol = Color.White;
            }
            else
            {
                bcol = Color.FromArgb(224, 224, 224);
            }
            BackColor = bcol;
            SelectedText.BackColor = bcol;
            this.Invalidate();
        }
        #region Events

        private void ToolStripItemClickedEventHandler(object sender, ToolStripItemClickedEventArgs e)
        {
            // The clicked item's position matches its index in StrItems, because ShowToolStrip
            // adds items in array order.
            int idx = toolstrip.Items.IndexOf(e.ClickedItem);
            this.SelectedIndex = idx;
            SelectedText.Text = e.ClickedItem.ToString();
            // This clears the open flag, so the next click opens the popup instead of trying to
            // hide it.
            popupmenopened = false;
            Invalidate();
        }

        private void SelectedText_KeyPress(object sender, KeyPressEventArgs e)
        {
            // KeyPress fires before the text changes, so the flag is already set when TextChanged
            // follows.
            editing = true;
            // Character 13 is Enter; it raises TextChanged for the text as it stands.
            if (e.KeyChar == 13)
            {
                SendTextChangedEvent();
            }
        }

        private void SelectedText_TextChanged(object sender, EventArgs e)
        {
            if (!editing)
            {
                return;
            }
            // The flag is cleared first, so the Text assignments below re-enter this handler and
            // return at once.
            editing = false;
            string text = SelectedText.Text;
            int idx = -1;
            // Selects the first item that contains the text, case-sensitively. For example, with
            // items Red and Green, typing re matches Green. Empty text matches the first item.
            for (int i = 0; i < stritems.Length; i++)
            {
                int idx1 = stritems[i].IndexOf(text);
                if (idx1 >= 0)
                {
                    idx = i;
                    break;
                }
            }
            if (idx >= 0)
            {
                SelectedIndex = idx;
            }
            else
            {
                // In editable mode, text that matches no item is kept. Otherwise the text reverts
                // to the selected item.
                if (texteditable)
                {
                    return;
                }
            }
            if (selectedindex >= 0)
            {
                SelectedText.Text = stritems[selectedindex].ToString();
            }
        }

        private void SelectedText_KeyDown(object sender, KeyEventArgs e)
        {
            NavigateTextBox(e.KeyCode);
        }

        private void CbListDropDown_Click(object sender, EventArgs e)
        {
            ShowToolStrip();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Graphics g = e.Graphics;
            g.ResetClip();

            // The button is a square of side h - 5 at the right edge, and w scales the arrow to
            // the height. With h = 22, ox is Width - 21, w is 2, hbt is 4 and br is 17.
            int h = this.Height;
            int ch = h;
            int ox = this.Width - h + 1;
            int w = h / 20 + 1;
            int hbt = 2 * w;
            int br = ch - 5;

            Rectangle rect = new Rectangle(ox, 1, br, br);

            // These points form a downward arrow whose top edge lies at y = hbt + 2, between ox +
            // w and ox + br - w, and whose tip is at ox + br / 2, y = br - hbt + 2.
            Point[] pt = new Point[]{new Point(ox+br-2*w,hbt+2),
                                    new Point(ox+br-w, hbt + 2), 
                                    new Point(ox+br/2, br - hbt + 2),
                                    new Point(ox + w, hbt + 2),
                                    new Point(ox + 2*w, hbt + 2)};
            GraphicsPath gp;
            gp = RoundedRectangle.Create(rect, hbt);
            g.FillPath(new SolidBrush(Color.FromArgb(206, 225, 253)), gp);
            g.DrawPath(new Pen(Color.FromArgb(178, 207, 251)), gp);
            g.FillPolygon(new SolidBrush(Color.FromArgb(77, 97, 133)), pt);
            
            // While an item is selected, every repaint puts that item's text back into the text
            // box, unless the box is editable.
            if (!texteditable && selectedindex >= 0 && SelectedText.Text != stritems[selectedindex])
            {
                SelectedText.Text = stritems[selectedindex];
            }
            if (!texteditable)
            {
                // The clip stops the drawn text at the button's left edge.
                g.SetClip(new Rectangle(0, 0, ox, h));
                g.DrawString(SelectedText.Text, SelectedText.Font, new SolidBrush(SelectedText.ForeColor), new PointF(3, 2));
            }
            // A light blue frame is drawn while this control is its form's active control; Enter
            // and Leave repaint to add or remove it.
            if (ParentForm.ActiveControl == this)
            {
                rect =new  Rectangle(1, 1, this.Width - 4, this.Height - 4);
                g.ResetClip();
                g.DrawRectangle(new Pen(Color.LightBlue, 2), rect);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            AdjustSize();
            Invalidate();
        }

        private void CbListDropDown_Leave(object sender, EventArgs e)
        {
            Invalidate();
        }

        private void CbListDropDown_Enter(object sender, EventArgs e)
        {
            Invalidate();
        }

        private void CbListDropDown_ForeColorChanged(object sender, EventArgs e)
        {
            SelectedText.ForeColor = this.ForeColor;
        }

        private void CbListDropDown_FontChanged(object sender, EventArgs e)
        {
            SelectedText.Font = this.Font;
            // The text box's height follows its font, so the control height and popup are sized
            // again.
            AdjustSize();
        }
        private void CbListDropDown_EnabledChanged_1(object sender, EventArgs e)
        {
            ChangeEnabled();
        }
        #endregion
    }
}
