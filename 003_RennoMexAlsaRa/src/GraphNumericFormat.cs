/*
 * A numeric axis format whose Min and Max alias the base range fields. Unlike RangeMin and
 * RangeMax, they invalidate the owning axis on every change, and they are kept out of designer
 * serialization.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace RennoMex.AlsaRa
{
	/// <summary>
	/// Format settings of a numeric graph axis.
	/// </summary>
	[XmlInclude(typeof(GraphNumericFormat))]
	public class GraphNumericFormat : GraphFormat
	{
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		public double Min
		{
			get	{return rangemin;}
			set
			{
				rangemin = value;
				Invalidate();
			}
		}

		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		public double Max
		{
			get	{return rangemax;}
			set
			{
				rangemax = value;
				Invalidate();
			}
		}

		public GraphNumericFormat()
		{
		}

		public GraphNumericFormat(GraphAxis Axis)
		{
			axis = Axis;
		}

		public override string ToString()
		{
			return "Numeric Format";
		}
	}
}
