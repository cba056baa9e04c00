/*
 * A list of graph objects that forwards the graph, the invalidate callback, reset, draw and
 * zero-time calls to each item. Its range methods merge the ranges of enabled items into the
 * caller's Min and Max. Cursor queries pass one result list through all items in order. The nested
 * converter exposes the list's own properties to a property grid.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using RennoMex.CommonLib;

namespace RennoMex.AlsaRa
{
	[TypeConverter(typeof(GraphObjectListTypeConverter))]
	public class GraphObjectList : System.Collections.Generic.List<GraphObject> 
	{
		/// <summary>
		/// This property is write-only and not serialized. Only items already in the list when it
		/// is set receive the graph.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public BitmapGraph Graph
		{
			set 
			{
				foreach (GraphObject item in this)
				{
					item.Graph = value;
				}
			}
		}

		public GraphObjectList()
		{
		}

		public void SetInvalidateFunction (GraphInvalidate InvalidateFunction)
		{
			foreach (GraphObject item in this)
			{
				item.SetInvalidateFunction (InvalidateFunction);
			}
		}

		public override string ToString()
		{
			return "Graph List";
		}

		/// <summary>
		/// The first enabled item writes its range straight into Min and Max as the seed. Each
		/// enabled item from index 1 on is then read into temporaries and widens the range. The
		/// loop starts at 1 because an enabled item at index 0 is always the seed. With no enabled
		/// items, or an empty list, Min and Max keep the caller's values.
		/// </summary>
		public void GetXRange (ref double Min, ref double Max)
		{
			double dMin = 0;
			double dMax = 0;

			if (this.Count > 0)
			{
				for (int i=0; i< this.Count; i++)
				{
					if (this[i].Enabled == true)
					{
						this[i].GetXRange(ref Min, ref Max);
						break;
					}
				}
				for (int i=1; i< this.Count; i++)
				{
					if (this[i].Enabled == true)
					{
						this[i].GetXRange (ref dMin, ref dMax);
						if (dMin < Min)
						{
							Min = dMin;
						}
						if (dMax > Max)
						{
							Max = dMax;
						}
					}
				}
			}
		}

		
		/// <summary>
		/// Performs the same seed-then-widen merge as GetXRange, over the Y range.
		/// </summary>
		public void GetYRange (ref double Min, ref double Max)
		{
			double dMin = 0;
			double dMax = 0;

			if (this.Count > 0)
			{
				for (int i=0; i< this.Count; i++)
				{
					if (this[i].Enabled == true)
					{
						this[i].GetYRange(ref Min, ref Max);
						break;
					}
				}
				for (int i=1; i< this.Count; i++)
				{
					if (this[i].Enabled == true)
					{
						this[i].GetYRange (ref dMin, ref dMax);
						if (dMin < Min)
						{
							Min = dMin;
						}
						if (dMax > Max)
						{
							Max = dMax;
						}
					}
				}
			}
		}

		/// <summary>
		/// The temporaries start at TimeZoneClass.DateTime2000 only so that they hold a value
		/// before the first read.
		/// </summary>
		public void GetXRange (ref DateTime Min, ref DateTime Max)
		{
			DateTime dMin = TimeZoneClass.DateTime2000;
			DateTime dMax = dMin;

			if (this.Count > 0)
			{
				for (int i=0; i< this.Count; i++)
				{
					if (this[i].Enabled == true)
					{
						this[i].GetXRange(ref Min, ref Max);
						break;
					}
				}
				for (int i=1; i< this.Count; i++)
				{
					if (this[i].Enabled == true)
					{
						this[i].GetXRange (ref dMin, ref dMax);
						if (dMin < Min)
						{
							Min = dMin;
						}
						if (dMax > Max)
						{
							Max = dMax;
						}
					}
				}
			}
		}

		public void Reset()
		{
			foreach (GraphObject item in this)
			{
				item.Reset();
			}
		}

		public void Draw()
		{
			foreach (GraphObject item in this)
			{
				item.Draw();
			}
		}

		public void SetZeroXDateTime (DateTime ZeroTime)
		{
			foreach (GraphObject item in this)
			{
				item.SetZeroXDateTime (ZeroTime);
			}
		}

		/// <summary>
		/// Each item receives the list built so far and returns the list to pass on, so results
		/// accumulate across items in list order.
		/// </summary>
		public System.Collections.Generic.List<GraphCursorInformation> GetVerticalCursorInformation (double ScreenX, double ScreenY, string FormatStr)
		{
			System.Collections.Generic.List<GraphCursorInformation> cursorInfoList = new System.Collections.Generic.List<GraphCursorInformation>();
			foreach(GraphObject item in this)
			{
				cursorInfoList = item.GetVerticalCursorInformation(cursorInfoList, ScreenX, ScreenY, false, FormatStr);
			}
			return cursorInfoList;
		}

		/// <summary>
		/// Exposes the properties of the graph object list
		/// </summary>
		public class GraphObjectListTypeConverter : TypeConverter
		{
			public GraphObjectListTypeConverter() 
			{
			}
 
			public override bool GetPropertiesSupported(ITypeDescriptorContext context) 
			{
				return true;
			}
 
			public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, System.Attribute[] attributes) 
			{
				PropertyDescriptorCollection objectCollection = TypeDescriptor.GetProperties (typeof(GraphObjectList));
				return objectCollection;
			}
		}
	}
}
