/*
 * Holds the settings shared by axis formats: the range bounds, autoscale, a truncation mode, a
 * scale factor and the instant that axis values count from. Axis values are millisecond offsets
 * from ZeroDateTime, and the Get*String methods turn them into DateTime labels. CreateGraphFormat
 * switches to another format type while keeping the range and the time origin. The nested
 * converter hides RangeMin and RangeMax from property grids.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace RennoMex.AlsaRa
{
	/// <summary>
	/// Base format settings of a graph axis.
	/// </summary>
	[TypeConverter(typeof(GraphFormatTypeConverter))]
	[XmlInclude(typeof(GraphDateTimeFormat))]
	[XmlInclude(typeof(GraphNumericFormat))]
	public class GraphFormat
	{
		/// <summary>
		/// This is the owning axis; Invalidate does nothing while it is null.
		/// </summary>
		protected GraphAxis axis;
		protected bool autoscale = true;

		protected double rangemin;
		protected double rangemax = 100;

		protected bool editmode;
		protected CommonLib.TimeSpanType truncatemode;
		private double scalefactor = 1.0;

		public DateTime Zerodatetime = CommonLib.TimeZoneClass.DateTime2000;

		public DateTime ZeroDateTime
		{
			get	{return Zerodatetime;}
			set	{Zerodatetime = value;}
		}

		public virtual bool AutoScale
		{
			get	{return autoscale;}
			set	{autoscale = value;}
		}

		/// <summary>
		/// These setters do not invalidate the axis, whereas GraphNumericFormat's Min and Max do.
		/// </summary>
		public virtual double RangeMin
		{
			get	{return rangemin;}
			set	{rangemin = value;}
		}

		public virtual double RangeMax
		{
			get	{return rangemax;}
			set	{rangemax = value;}
		}

		public bool EditMode
		{
			get	{return editmode;}
			set	{editmode = value;}
		}

		public double ScaleFactor
		{
			get	{return scalefactor;}
			set	{scalefactor = value;}
		}

		public CommonLib.TimeSpanType TruncateMode
		{
			get	{return truncatemode;}
			set	{truncatemode = value;}
		}
	

		public GraphFormat()
		{
		}

		public GraphFormat(GraphAxis Axis)
		{
			axis = Axis;
		}

		protected void Invalidate()
		{
			if (axis == null)
			{
				return;
			}	
			axis.InvalidateAxis();
		}

		/// <summary>
		/// Only ZeroDateTime, AutoScale, RangeMin, RangeMax and the axis carry over to the new
		/// format; EditMode, ScaleFactor and TruncateMode are not copied. An unlisted FormatType
		/// yields a base GraphFormat.
		/// </summary>
		public GraphFormat CreateGraphFormat (FormatType formattype)
		{
			DateTime zeroDateTime = ZeroDateTime;
			bool autoscale = AutoScale;

			GraphFormat dummy;
			switch (formattype)
			{
				case FormatType.NUMERIC:
				dummy = new GraphNumericFormat(axis);
				break;
				case FormatType.DATETIME:
				dummy = new GraphDateTimeFormat(axis);			
				break;
				default:
				dummy = new GraphFormat(axis);
				break;
			}
			dummy.ZeroDateTime = zeroDateTime;
			dummy.AutoScale = autoscale;
			dummy.RangeMin = RangeMin;
			dummy.RangeMax = RangeMax;
			return dummy;
		}
		
		public virtual double GetRange()
		{
			return rangemax - rangemin;
		}

		/// <summary>
		/// A one-second TimeSpan has 10,000,000 ticks, so one millisecond is 10,000 ticks. For
		/// example, 1500 ms becomes ZeroDateTime plus 1.5 s. The cast drops anything below one
		/// tick, and negative values give times before the origin.
		/// </summary>
		public DateTime GetDateTimeFromMilliSeconds (double MilliSecondsValue)
		{
			TimeSpan tssecondval = new TimeSpan (0,0,1); // a timespan of one second
			double tickfactorforsec = (double)tssecondval.Ticks / 1000; // calc the relationship between Msec and Ticks
			tssecondval = new TimeSpan ((long)(MilliSecondsValue * tickfactorforsec));
			DateTime datetimevalue = ZeroDateTime.Add (tssecondval);
			return datetimevalue;
		}
		
		public string GetTimeString (double MilliSeconds)
		{
			DateTime date = GetDateTimeFromMilliSeconds (MilliSeconds);
			// In .NET format strings, ':' stands for the culture's time separator and '/' for its
			// date separator, so these labels follow the current culture.
			string strFormat = "HH:mm:ss";
			string axislabel = date.ToString(strFormat);
			return axislabel;
		}

		public string GetTimeString (System.DateTime datetime)
		{
			string strFormat = "HH:mm:ss";
			string axislabel = datetime.ToString(strFormat);
			return axislabel;
		}

		public string GetMilliSecondsString (double MilliSeconds)
		{
			DateTime dttemp = GetDateTimeFromMilliSeconds (MilliSeconds);
			// Returns only the millisecond component, 0 to 999.
			return dttemp.Millisecond.ToString();
		}

		public string GetMicroSecondsString (double MilliSeconds)
		{
			DateTime dttemp = GetDateTimeFromMilliSeconds (MilliSeconds);

			// Cutting the time back to the whole second leaves the sub-second part. Multiplying by
			// 1000, adding 0.5 and truncating rounds it to the nearest microsecond, so 123.4567 ms
			// gives 123457.
			DateTime dttemp2 = new DateTime (dttemp.Year, dttemp.Month, dttemp.Day, dttemp.Hour, dttemp.Minute, dttemp.Second);
			double usecdouble = ((double)dttemp.Subtract (dttemp2).TotalMilliseconds * 1000) + 0.5; // here 0.5 is added for rounding effect
			long usecpart = (long) usecdouble;
			return usecpart.ToString();
		}

		public string GetDateString (double MilliSeconds)
		{
			DateTime date = GetDateTimeFromMilliSeconds (MilliSeconds);
			string strFormat = "dd/MM/yyyy";
			string axislabel = date.ToString(strFormat);
			return axislabel;
		}

		public string GetDateString (System.DateTime datetime)
		{
			string strFormat = "dd/MM/yyyy";
			string axislabel = datetime.ToString(strFormat);
			return axislabel;
		}

		public string GetDateString (double MilliSeconds, string FormatString)
		{
			DateTime date = GetDateTimeFromMilliSeconds (MilliSeconds);
			string axislabel = date.ToString(FormatString);
			return axislabel;
		}


		/// <summary>
		/// Returns the raw bounds unchanged; the method is virtual so a format type can supply
		/// rounded ones.
		/// </summary>
		public virtual double GetRoundedMinValue()
		{
			return rangemin;
		}

		public virtual double GetRoundedMaxValue()
		{
			return rangemax;
		}

		/// <summary>
		/// Converts GraphFormate so that derives can be shown
		/// </summary>
		public class GraphFormatTypeConverter : TypeConverter
		{
			public GraphFormatTypeConverter() 
			{
			}
 
			public override bool GetPropertiesSupported(ITypeDescriptorContext context) 
			{
				return true;
			}
 
			public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, System.Attribute[] attributes) 
			{
				PropertyDescriptorCollection descriptorcollection; 

				// The type comparison is exact, so a class derived further from either format gets
				// GraphFormat's properties. The value must not be null.
				if (value.GetType () == typeof(GraphDateTimeFormat))
				{
					descriptorcollection = TypeDescriptor.GetProperties (typeof(GraphDateTimeFormat));
				}
				else if (value.GetType () == typeof(GraphNumericFormat))
				{
					descriptorcollection = TypeDescriptor.GetProperties (typeof(GraphNumericFormat));
				}
				else
				{
					descriptorcollection = TypeDescriptor.GetProperties (typeof(GraphFormat));
				}

				// The array is sized for the collection minus the two skipped entries, so RangeMin
				// and RangeMax must each appear exactly once. GraphNumericFormat shows its range
				// through Min and Max instead.
				PropertyDescriptor[] properties = new PropertyDescriptor[descriptorcollection.Count-2];
				int i=0;
				foreach (PropertyDescriptor item in descriptorcollection)
				{
					if (item.DisplayName == "RangeMin")
					{
						continue;
					}
					if (item.DisplayName == "RangeMax")
					{
						continue;
					}
					properties[i] = item;
					i++;
				}			
			PropertyDescriptorCollection propertyCollection = new PropertyDescriptorCollection(properties);
			return propertyCollection;
			}
		}
	}
}
