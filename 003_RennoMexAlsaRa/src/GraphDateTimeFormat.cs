/*
 * Holds a graph axis range as DateTime values and mirrors it as milliseconds since ZeroDateTime in
 * the base class's rangemin and rangemax. Setting Min or Max truncates the value with truncatemode
 * unless editmode is set, then recomputes the millisecond range and invalidates. Setting RangeMin
 * or RangeMax goes the other way, from milliseconds to a DateTime, without invalidating. GetRange
 * and the rounded values all report millisecond offsets or spans.
 */
using System;
using System.ComponentModel;
using RennoMex.CommonLib;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace RennoMex.AlsaRa
{
  [XmlInclude(typeof(GraphDateTimeFormat))]
  public class GraphDateTimeFormat : GraphFormat
  {
    private DateTime min;    
    private DateTime max;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DateTime Min
    {
      get { return min;}
      set 
      {
        // The raw value is stored first, so in edit mode it is kept exactly and otherwise it is
        // overwritten by the truncated one.
        this.min = value; 
        if (!this.editmode)
        	min = EnhancedDateTime.Truncate(truncatemode, value);
        // rangemin is derived from the stored min, so the two stay in step; a min 1.5 seconds
        // after ZeroDateTime gives rangemin 1500.
        rangemin = GetMilliSecondsFromDateTime(min);
        Invalidate();  
      }
    }
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DateTime Max
    {
      get{ return max;}
      set 
      {
        this.max = value; 
        if (!this.editmode)
				  max = EnhancedDateTime.Truncate(truncatemode, value);
        rangemax = GetMilliSecondsFromDateTime(max);
        Invalidate();      
      }
    }
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override double RangeMin
    {
      get {return base.RangeMin;}
      set 
			{ 
				this.min = GetDateTimeFromMilliSeconds(value); 
              	if (!this.editmode)
						min = EnhancedDateTime.Truncate(truncatemode, min);
				// rangemin keeps the millisecond value exactly as given, even when min was
				// truncated, so the two can differ outside edit mode.
				rangemin = value;
			}
    }
		
    public override double RangeMax
    {
      get {return base.RangeMax;}
      set 
			{ 
				this.max = GetDateTimeFromMilliSeconds(value);  
              	if (!this.editmode)
					max = EnhancedDateTime.Truncate(truncatemode, max);
				rangemax = value;
			}
    }

    public GraphDateTimeFormat()
    {
    }
    public GraphDateTimeFormat(GraphAxis Axis)
    {
      this.axis = Axis;
      // Assigning through the properties rather than the fields applies truncation and fills
      // rangemin and rangemax.
      this.Min = ZeroDateTime;
      this.Max = DateTime.Today;
    }
    public double GetMilliSecondsFromDateTime(DateTime Dt)
    {
      // For example, ZeroDateTime plus two minutes gives 120000.
      return Dt.Subtract(ZeroDateTime).TotalMilliseconds;
    }
    private DateTime GetDateTimeFromMilliseconds(double MilliSeconds)
    {
      DateTime Dt = ZeroDateTime.AddMilliseconds(MilliSeconds);
      return Dt;
    }
		
    public override double GetRange()
    {
      TimeSpan dtSpan = max.Subtract(min);
      return dtSpan.TotalMilliseconds;
    }
    public TimeSpan GetTimeRange()
    {
      return max - min;
    }
    public override string ToString()
    {
      return "DateTime Format";
    }
    public override double GetRoundedMinValue()
    {
      TimeSpan TimeSinceZero = Min.Subtract(ZeroDateTime);
      return TimeSinceZero.TotalMilliseconds;
    }

    public override double GetRoundedMaxValue()
    {
      TimeSpan TimeSinceZero = Max.Subtract(ZeroDateTime);
      return TimeSinceZero.TotalMilliseconds;

    }
  }
}
