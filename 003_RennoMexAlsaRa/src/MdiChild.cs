using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RennoMex.CommonLib;

namespace RennoMex.AlsaRa
{
    /// <summary>
    /// the contained tabcontrol, parent MdiParent... = just needed 
    /// when child tab is used as child frame
    /// </summary>
    public class MdiChild : Form
	{
		#region attributes
        /// <summary>
        /// Shared by every child; both constructors add to it, and GetAllTitles walks it to refresh
        /// every title.
        /// </summary>
        private static ArrayList formlist = new ArrayList();
        private System.ComponentModel.IContainer components = null;

        private TabControl tabCtrl;
		private TabPage parenttabpage;
        private MdiParent mdiparentform;
		#endregion
		#region construction/destruction
        public MdiChild()
		{
			// required for Windows Form Designer support
			InitializeComponent();

			formlist.Add(this);
			Visible = false;
		}

		public MdiChild( MdiParent parentForm)
		{
			mdiparentform = parentForm;
			InitializeComponent();

			formlist.Add(this);
			Visible = false;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.SuspendLayout();
            // 
            // MdiChild
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(626, 267);
            this.Name = "MdiChild";
            this.Text = "MdiChild";
            this.Activated += new System.EventHandler(this.MDIChild_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MDIChild_Closing);
            this.Load += new System.EventHandler(this.MdiChild_Load);
            this.ResumeLayout(false);

		}

		#endregion
		#region properties
        /// <summary>
        /// return formlist (all children)
        /// </summary>
        public static ArrayList FormList
		{
			get{ return formlist; }
		}
		/// <summary>
		/// gets/sets the parent MdiForm
		/// </summary>
		protected MdiParent MdiParentForm
		{
			get{ return mdiparentform; }
			set{ mdiparentform = value; }
		}
		/// <summary>
		/// gets/sets the parent tab page
		/// </summary>
		public TabPage TabPag
		{
			get{ return parenttabpage; }
			set{ parenttabpage = value; }
		}
		/// <summary>
		/// gets/sets the parent tabcontrol
		/// </summary>
		public TabControl TabCtrl
		{
			get{ return tabCtrl; }
			set{ tabCtrl = value; }
		}
		#endregion
		#region static methods
		/// <summary>
		/// update window titles for all known forms
		/// </summary>
		public static void GetAllTitles()
		{
			MdiChild form;
			foreach (Form frm in formlist)
			{
				// FormList is public, so entries that are not MdiChild are skipped.
				form = frm as MdiChild;
				if (form != null)
				{
					form.UpdateWindowTitle();
				}
			}
		}
		#endregion
        #region public methods
		/// <summary>
		/// set mdi parent form; create tab page for this child
		/// </summary>
		/// <param name="parentForm">mdi parent form</param>
		public void MdiChildInit( MdiParent parentForm)
		{
			// set mdi_parent_form
			mdiparentform = parentForm;
			// need reference to tab control and to respective tab page
			Text = DetermineWindowTitle();
			// This is set even when the parent is null, in which case no tab page is created and
			// the tab properties stay unset.
			MdiParent = parentForm;
			if (null == parentForm)
			{
				return;
			}
			TabCtrl = parentForm.Tabcontrol;
			TabPage tabpage = new TabPage();
			tabpage.Parent = parentForm.Tabcontrol;
			tabpage.Text = Text;
			tabpage.Show();
			TabPag = tabpage;
			// The tab follows the form's visibility, which the constructors set to false until the
			// form is shown.
			TabPag.Visible = this.Visible;
			++parentForm.ChildCount;
			if (null == parentForm.Tabcontrol)
			{
				return;
			}
			// A new child's tab becomes the selected one, the same as when the window is
			// activated.
			parentForm.Tabcontrol.SelectedTab = tabpage;
			// set height appropr. to content; small tabcontrol if small number of tabs
			parentForm.SetTabcontrolHeight();
		}
		/// <summary>
		/// virtual function for determining MDI window title
		/// </summary>
		/// <returns></returns>
		public virtual string DetermineWindowTitle()
		{
			return "MDIChild ";
		}
		#endregion
        #region event methods
        /// <summary>
        /// Close tabpage when form closes. If last tab page is gone - hide tab control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void MDIChild_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if ((tabCtrl == null) || (parenttabpage == null ))
			{
				return;
			}
			// Disposing the tab page also removes it from the tab control, so the HasChildren
			// check below sees only the pages still open; the strip is hidden once the last one is
			// gone.
			parenttabpage.Dispose();
			if (!tabCtrl.HasChildren)
			{
				tabCtrl.Visible = false;
			}
            formlist.Remove(this);
		}
        /// <summary>
        /// Activate corresponding tabpage
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void MDIChild_Activated(object sender, EventArgs e)
		{
			if (tabCtrl== null)
			{
				return;
			}
			tabCtrl.SelectedTab = parenttabpage;
			// Shows the strip again if closing the last child hid it.
			if (!tabCtrl.Visible)
			{
				tabCtrl.Visible = true;
			}
		}
		#endregion
		#region other protected / public methods
        /// <summary>
        /// update the window title when the language changes
        /// </summary>
        public virtual void UpdateLanguage(LanguageType languageType)
        {
            UpdateWindowTitle();
        }
		/// <summary>
		/// update (mdi) window title
		/// </summary>
		protected void UpdateWindowTitle()
		{
            // Subclasses supply the title by overriding DetermineWindowTitle; the tab caption is
            // kept equal to the window text.
            Text = DetermineWindowTitle();
			if (null != parenttabpage)
			{
				parenttabpage.Text = Text;
			}
		}
        /// <summary>
        /// update the window title when the form is loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MdiChild_Load(object sender, EventArgs e)
        {
            // Refreshes the title on load so the window and its tab show the current title.
            UpdateWindowTitle();
        }
        /// <summary>
        /// Call when the Universal Time Coordinate has been changed.
        /// </summary>
        public virtual void UpdateTimeZone()
        {
        }
		#endregion
	}
}
