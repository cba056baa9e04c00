/*
 * Declares delegate types for notifications when colours, colour values, selected items, text or
 * time spans change in curve controls.
 */
namespace RennoMex.AlsaRa {
  using System;
  using System.Drawing;
  using System.Windows.Forms;

public delegate void ColorChangedDelegate(CbCurveControl CbColorControl);
public delegate void ColorValueChangedDelegate(int Index, Color changedColor);
public delegate void SelectedItemChanggedDelegate(object sender, EventArgs e);
public delegate void TextChanggedDelegate(object sender, EventArgs e);
public delegate void TimeSpanChangedDelegate(CbTimeSpanControl CbTimeSpanControl);

}
