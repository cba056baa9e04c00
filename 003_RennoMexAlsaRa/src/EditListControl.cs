/*
 * Provides a combo-box-like editor: a text box beside an arrow image that pops up a context menu
 * of string choices. Assigning Items rebuilds the menu, and the selected index is found by
 * matching the text against the menu entries' text. Typing raises TextValueChanged on every
 * change. Choosing a menu entry, or pressing Enter in the text box, updates the index and raises
 * Commit.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace RennoMex.AlsaRa
{
    public class EditListControl : System.Windows.Forms.UserControl
    {
        private System.Windows.Forms.TextBox ListText;
        private System.Windows.Forms.PictureBox MenuArrow;
        private System.Windows.Forms.ContextMenuStrip ListMenu;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Only assigning Items rebuilds the menu, so changes made to this list in place do not
        /// reach the menu until it is assigned again.
        /// </summary>
        ArrayList items;
        public ArrayList Items
        {
            get { return items; }
            set
            {
                items = value;
                ListToMenu();
            }
        }
        /// <summary>
        /// -1 means the current text matches no menu entry.
        /// </summary>
        int selectedindex = -1;
        public int SelectedIndex
        {
            get { return selectedindex; }
            set { selectedindex = value; }
        }

        public string SelectedItemText
        {
            get { return ListText.Text; }
            set
            {
                ListText.Text = value;
                SetSelectedIndex(value);
            }
        }

        public EditListControl()
        {
            InitializeComponent();
            items = new ArrayList();
        }
        /// <summary>
        /// Scans the menu rather than items and keeps the first match, so with duplicates the
        /// earlier entry wins. For example, with entries "A" and "B", the text "B" gives 1, and "C"
        /// gives -1.
        /// </summary>
        void SetSelectedIndex(string strval)
        {
            for (int k = 0; k < ListMenu.Items.Count; k++)
            {
                if (ListMenu.Items[k].ToString() == strval)
                {
                    ListMenu.Items[k].Select();
                    selectedindex = k;
                    return;
                }
            }
            selectedindex = -1;
        }
        void ListToMenu()   // fills context containing menu items from list of strings
        {
            ListMenu.Items.Clear();
            // A null or empty list disables the arrow, so an empty menu is never popped up.
            if (items == null)
            {
                MenuArrow.Enabled = false;
                return;
            }
            if (items.Count == 0)
            {
                MenuArrow.Enabled = false;
                return;
            }
            MenuArrow.Enabled = true;
            ToolStripMenuItem mi;
            foreach (string str in items)
            {
                mi = new ToolStripMenuItem(str);
                mi.Click += new EventHandler(MenuItem_Click);
                ListMenu.Items.Add(mi);
            }
        }
        /// <summary>
        /// When raised from typing, the sender is the text string; when raised from a menu choice,
        /// it is the clicked menu item.
        /// </summary>
        public event EventHandler TextValueChanged;        // control event for each keystroke
        public event EventHandler Commit;       // user indicates done editing through enter key or choice

        private void MenuArrow_Click(object sender, EventArgs e)
        {
            Point pt = new System.Drawing.Point(0, 0);        // just use current menu position
            Point screenpt = this.PointToScreen(pt);          // and location
            // The menu is made at least as wide as the text box plus the arrow, so it spans the
            // editing area.
            ListMenu.MinimumSize = new Size(ListText.Width + MenuArrow.Width, 0);
            int top = screenpt.Y + MenuArrow.Top;
            // Right-aligns the menu with the arrow. For example, a screen X of 100, arrow left
            // 122, arrow width 22 and menu width 200 give a left of 44.
            int left = screenpt.X + MenuArrow.Left + MenuArrow.Width - ListMenu.Width;
            if (selectedindex >= 0 && selectedindex < ListMenu.Items.Count)
            {
                ListMenu.Items[selectedindex].Select();
            }
            ListMenu.Show(left, top);
        }

        private void MenuItem_Click(object sender, EventArgs e)
        {
            // The sender is the clicked ToolStripMenuItem, whose ToString gives its text. If the
            // text actually changes, ListText_TextChanged also raises TextValueChanged before the
            // raise below.
            ListText.Text = sender.ToString();
            SetSelectedIndex(ListText.Text);
            if (TextValueChanged != null)
            {
                TextValueChanged(sender, e);
            }
            if (Commit != null)
            {
                Commit(sender, e);
            }
        }

        private void ListText_TextChanged(object sender, EventArgs e)
        {
            if (TextValueChanged != null)
            {
                TextValueChanged(ListText.Text, e);
            }
        }

        private void ListText_KeyPress(object sender, KeyPressEventArgs e)
        {
            // 0x0D is the carriage return that the Enter key produces; other keys pass through
            // untouched.
            if (e.KeyChar == 0x0D)
            {
                string str = sender.ToString();
                SetSelectedIndex(ListText.Text);
                if (Commit != null)
                {
                    Commit(ListText.Text, e);
                }
            }
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // components owns ListMenu, because it was created with this container, so the
                // menu is disposed here too.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ListText = new System.Windows.Forms.TextBox();
            this.MenuArrow = new System.Windows.Forms.PictureBox();
            this.ListMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.MenuArrow)).BeginInit();
            this.SuspendLayout();
            // 
            // ListText
            // 
            this.ListText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ListText.Location = new System.Drawing.Point(3, 3);
            this.ListText.Name = "ListText";
            this.ListText.Size = new System.Drawing.Size(119, 20);
            this.ListText.TabIndex = 0;
            this.ListText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ListText_KeyPress);
            this.ListText.TextChanged += new System.EventHandler(this.ListText_TextChanged);
            // 
            // MenuArrow
            // 
            this.MenuArrow.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.MenuArrow.Image = global::RennoMex.AlsaRa.Properties.Resources.Arrow;
            this.MenuArrow.Location = new System.Drawing.Point(122, 3);
            this.MenuArrow.Name = "MenuArrow";
            this.MenuArrow.Size = new System.Drawing.Size(22, 20);
            this.MenuArrow.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.MenuArrow.TabIndex = 1;
            this.MenuArrow.TabStop = false;
            this.MenuArrow.Click += new System.EventHandler(this.MenuArrow_Click);
            // 
            // ListMenu
            // 
            this.ListMenu.Name = "ListMenu";
            this.ListMenu.ShowImageMargin = false;
            this.ListMenu.Size = new System.Drawing.Size(36, 4);
            // 
            // EditListControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.MenuArrow);
            this.Controls.Add(this.ListText);
            this.Name = "EditListControl";
            this.Size = new System.Drawing.Size(147, 28);
            ((System.ComponentModel.ISupportInitialize)(this.MenuArrow)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion


    }
}
