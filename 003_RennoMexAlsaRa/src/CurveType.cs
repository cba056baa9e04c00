/*
 * A composite control for one curve's settings: a color button, an enable checkbox, a description
 * label and an owner-drawn list box whose selected index is read as a CurveType. Accepting a color
 * in the dialog, toggling the checkbox or changing the list selection each raise the private
 * ColorChanged event. Outside code can subscribe only through SetColorChangedEvent. AdjustSize
 * lays the children out from the control's height and runs on every size change.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace RennoMex.AlsaRa
{
  // CurveType is declared in BitmapGraphEnums.cs.
  [Serializable]
  [System.ComponentModel.TypeConverter(typeof(CbCurveControl.CbColorControlTypeConverter))]
	public class CbCurveControl : UserControl
	{

		/// <summary>
		/// Raised with this control as argument; it stays null, and nothing is raised, until
		/// SetColorChangedEvent adds a handler.
		/// </summary>
		private event ColorChangedDelegate ColorChanged;

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button cmButton;
    private System.Windows.Forms.ColorDialog colorDialog1;
    private System.Windows.Forms.CheckBox chkEnabled;
    private System.Windows.Forms.Label strDescription;
    private System.Windows.Forms.ImageList imageList1;
    private ImageListBox imageListBox1;
    private System.Windows.Forms.ToolTip toolTip1;

    public Color SelectedColor
    {
      get {return cmButton.BackColor;}
      set {cmButton.BackColor = value;}
    }

    public int ColorHeight 
    { 
			get 
			{ 
				return this.Height;
			}
			set
			{ 
				this.Height = value;
				// Setting Height also fires SizeChanged, whose handler runs AdjustSize as well.
				AdjustSize();
			}
    }

    public string Description
    {
      get { return strDescription.Text; }
      set { strDescription.Text = value; }
    }

    public bool ControlEnabled
    {
			get {return this.chkEnabled.Checked;}
			set {this.chkEnabled.Checked = value;}
    }

    public CurveType CurveType
    {
      // With no item selected, SelectedIndex is -1, and the cast passes that through as a
      // CurveType value.
      get { return (CurveType)imageListBox1.SelectedIndex; }
      set 
      { 
        // Values at or beyond the item count are ignored, and the old selection stays.
        if(imageListBox1.Items.Count > (int)value) 
          imageListBox1.SelectedIndex = (int)value; 
      }

    }
    

    public CbCurveControl()
    {
      InitializeComponent();
      GraphColor gc = new GraphColor();

      cmButton.BackColor = gc.Color;
      imageListBox1.GetImageListInfo();

    }

    public void SetColorChangedEvent(ColorChangedDelegate colchanged)
    {
      // Handlers add up; adding the same delegate twice makes it run twice per change.
      ColorChanged+=colchanged;
    }

		/// <summary>
		/// Reports property support so a property grid can expand the value into the properties of
		/// CbCurveControl.
		/// </summary>
		public class CbColorControlTypeConverter : System.ComponentModel.TypeConverter
		{
			public CbColorControlTypeConverter() { }

			public override bool GetPropertiesSupported(System.ComponentModel.ITypeDescriptorContext context)
			{
				return true;
			}

			public override System.ComponentModel.PropertyDescriptorCollection GetProperties(System.ComponentModel.ITypeDescriptorContext context, 
				object value, Attribute[] attributes)
			{
				return System.ComponentModel.TypeDescriptor.GetProperties(typeof(CbCurveControl));
			}
		}




		private void AdjustSize()
		{
			// Example with Height 45 and the designer sizes: sh is 43, the button becomes 43 by
			// 43, the checkbox of height 14 gets Top 14, the list box gets Left 43+15+10 = 68 and
			// item height 39, and the label Left is 43+55+15+20 = 133.
			int sh = this.Height - 2;
			cmButton.Width = sh;
			cmButton.Height = sh;

			chkEnabled.Top = sh/2 - chkEnabled.Height/2;
			strDescription.Top = sh/2 - strDescription.Height/2;
			strDescription.Left = sh + imageListBox1.Width + chkEnabled.Width + 20;

			imageListBox1.ItemHeight = sh-4;
			imageListBox1.Height = sh;
			imageListBox1.Left = sh + chkEnabled.Width + 10;
		}

		private void cmButton_Click(object sender, System.EventArgs e)
		{
			colorDialog1.Color = this.BackColor;

			DialogResult result = colorDialog1.ShowDialog(this);
			if (result == DialogResult.OK)
			{
				// Only an OK result changes the button color and notifies listeners; cancelling
				// leaves everything as it was.
				this.cmButton.BackColor = colorDialog1.Color;

				// Farbe mitteilen
				if(ColorChanged != null)
					ColorChanged(this);


			}
		}

		private void CbColorControl_Load(object sender, System.EventArgs e)
		{
			// Anzeige der aktuellen (initialen) Farbe
			cmButton.Invalidate();
		}

		private void CbColorControl_SizeChanged(object sender, System.EventArgs e)
		{
			int sh = this.Height;
			AdjustSize();
		}

		private void chkEnabled_CheckedChanged(object sender, System.EventArgs e)
		{
			if(ColorChanged != null)
				ColorChanged(this);
		}

		private void imageListBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(ColorChanged != null)
				ColorChanged(this);
		}

    protected override void Dispose( bool disposing )
    {
      if( disposing && (components != null) ) {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CbCurveControl));
      this.cmButton = new System.Windows.Forms.Button();
      this.colorDialog1 = new System.Windows.Forms.ColorDialog();
      this.chkEnabled = new System.Windows.Forms.CheckBox();
      this.strDescription = new System.Windows.Forms.Label();
      this.imageList1 = new System.Windows.Forms.ImageList(this.components);
      this.imageListBox1 = new ImageListBox();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.SuspendLayout();
      // 
      // cmButton
      // 
      this.cmButton.Anchor = System.Windows.Forms.AnchorStyles.Top |
                             System.Windows.Forms.AnchorStyles.Bottom |
                             System.Windows.Forms.AnchorStyles.Left;
      this.cmButton.Location = new System.Drawing.Point(20, 0);
      this.cmButton.Name = "cmButton";
      this.cmButton.Size = new System.Drawing.Size(44, 45);
      this.cmButton.TabIndex = 0;
      this.toolTip1.SetToolTip(this.cmButton, "Curve Color");
      this.cmButton.UseVisualStyleBackColor = true;
      this.cmButton.Click += new System.EventHandler(this.cmButton_Click);
      // 
      // chkEnabled
      // 
      this.chkEnabled.AutoSize = true;
      this.chkEnabled.Location = new System.Drawing.Point(0, 20);
      this.chkEnabled.Name = "chkEnabled";
      this.chkEnabled.Size = new System.Drawing.Size(15, 14);
      this.chkEnabled.TabIndex = 1;
      this.toolTip1.SetToolTip(this.chkEnabled, "Enable Curve");
      this.chkEnabled.UseVisualStyleBackColor = true;
      this.chkEnabled.CheckedChanged += new System.EventHandler(this.chkEnabled_CheckedChanged);
      // 
      // strDescription
      // 
      this.strDescription.AutoSize = true;
      this.strDescription.Location = new System.Drawing.Point(137, 20);
      this.strDescription.Name = "strDescription";
      this.strDescription.Size = new System.Drawing.Size(16, 13);
      this.strDescription.TabIndex = 2;
      this.strDescription.Text = "...";
      // 
      // imageList1
      // 
      this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
      this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
      this.imageList1.Images.SetKeyName(0, "XYCurve.png");
      this.imageList1.Images.SetKeyName(1, "VerticalBar.png");
      this.imageList1.Images.SetKeyName(2, "XYStep.png");
      this.imageList1.Images.SetKeyName(3, "XYPoint.png");
      // 
      // imageListBox1
      // 
      this.imageListBox1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
      this.imageListBox1.FormattingEnabled = true;
      this.imageListBox1.ImageList = this.imageList1;
      this.imageListBox1.ItemHeight = 30;
      this.imageListBox1.Location = new System.Drawing.Point(70, -1);
      this.imageListBox1.Name = "imageListBox1";
      this.imageListBox1.Size = new System.Drawing.Size(55, 34);
      this.imageListBox1.TabIndex = 3;
      this.toolTip1.SetToolTip(this.imageListBox1, "Curve Type");
      this.imageListBox1.SelectedIndexChanged += new System.EventHandler(this.imageListBox1_SelectedIndexChanged);
      // 
      // CbCurveControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.imageListBox1);
      this.Controls.Add(this.cmButton);
      this.Controls.Add(this.chkEnabled);
      this.Controls.Add(this.strDescription);
      this.Name = "CbCurveControl";
      this.Size = new System.Drawing.Size(312, 45);
      this.Load += new System.EventHandler(this.CbColorControl_Load);
      this.SizeChanged += new System.EventHandler(this.CbColorControl_SizeChanged);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
