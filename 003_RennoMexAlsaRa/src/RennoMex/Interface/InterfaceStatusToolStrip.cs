/*
 * A status label that shows a running, stopped or error icon and keeps up to five recent statuses
 * so that quick changes stay visible. Setting OnStatus pushes onto the front of an array. A 100 ms
 * timer then shows the oldest pending entry on each tick, unless DirectUpdate shows each change at
 * once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using RennoMex.AlsaRa;
using RennoMex.AlsaRa.Properties;
using RennoMex.CommonLib;

namespace RennoMex.Interface
{
	public class InterfaceStatusToolStrip : ToolStripStatusLabel
	{
		/// <summary>
		/// This is static, so all instances share one StopWatch that brackets each OnStatus change.
		/// </summary>
		private static StopWatch statuswatch = new StopWatch();
		private static int StackSize = 5;

		private StatusLabelEnum[] onstatus = new StatusLabelEnum [StackSize];
		private int statusindex;
		private System.Windows.Forms.Timer Clock;

		private bool directupdate = false;

		private ErrorExeption exception;

		public static StopWatch StatusWatch
		{
			get {return statuswatch;}
			set {statuswatch = value;}
		}

		public bool DirectUpdate
		{
			get	{return directupdate;}
			set	{directupdate = value;}
		}
 

		public InterfaceStatusToolStrip ()
		{
			InitializeComponent();
			Clock = new System.Windows.Forms.Timer ();
			Clock.Interval = 100; // 100mSec interval
			Clock.Tick += new EventHandler(Timer_Tick);
			Clock.Start ();

			OnStatus = StatusLabelEnum.Stopped; 
		}

		public StatusLabelEnum OnStatus
		{
			get {return onstatus[0];}
			set
			{
				statuswatch.Continue();
				// Older entries shift back and the fifth is dropped. statusindex counts pending
				// entries up to StackSize, so beyond five changes between ticks the oldest are
				// lost. For example, Running then Stopped leaves [Stopped, Running] with index 2,
				// and the next two ticks show Running and then Stopped.
				for (int i = StackSize-2; i >= 0; i--)
				{
					onstatus[i+1] = onstatus[i];
				}
				onstatus[0] = value;
				if (statusindex < StackSize)
				{
					statusindex++;
				}
				// The count still grows while DirectUpdate is on, so turning it off replays the
				// stored statuses.
				if (this.directupdate)
				{
					UpdateOnStatus(onstatus[0]);
				}
				statuswatch.Stop();
			}
		}

		private void UpdateOnStatus (StatusLabelEnum Status)
		{
			switch (Status)
			{
				case StatusLabelEnum.Running:
					this.Image = (Image) Resources.OnStatus; 
					break;		
				case StatusLabelEnum.Stopped:
					this.Image = (Image) Resources.OffStatus; 
					break;		
				case StatusLabelEnum.Error:
					this.Image = (Image) Resources.ErrStatus; 
					break;		
			}
				// Status values not listed above leave the image unchanged.
				this.ImageTransparentColor = Color.White;
		}
		
		public void Timer_Tick (object sender,EventArgs eArgs)
		{
			if (this.statusindex == 0 || directupdate)
			{
				return;
			}
			if (sender == this.Clock)
			{
				this.statusindex--;
				UpdateOnStatus (onstatus[this.statusindex]);
			}
		}

		private void InitializeComponent()
		{
			this.MouseEnter += new System.EventHandler(this.ToolStripStatusInterface_MouseEnter);
			this.MouseLeave += new System.EventHandler(this.ToolStripStatusInterface_MouseLeave);
		}

		public ErrorExeption Exception
		{
			get {return exception;}
			set 
			{
				exception = value;
				// Setting null leaves the previous tooltip text in place.
				if (exception != null)
				{
					this.ToolTipText = exception.Message;
				}
			}
		}


		public void ToolStripStatusInterface_MouseEnter (object sender, System.EventArgs e)
		{
			if (exception != null)
			{
				this.Text = exception.Message;
			}
		}


		public void ToolStripStatusInterface_MouseLeave (object sender, System.EventArgs e)
		{
			// Resets the caption on every leave, even when no error text was shown.
			this.Text = "Interface";
		}
	}
}
