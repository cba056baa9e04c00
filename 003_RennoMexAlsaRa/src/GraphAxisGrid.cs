/*
 * Holds the grid settings for one graph axis: a visibility flag and a GraphLine that starts as
 * Color.Gray with DashStyle.Dot. The nested converter lets a property grid expand the grid into
 * its properties.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace RennoMex.AlsaRa
{
	[TypeConverter(typeof(GraphAxisGridTypeConverter))]
	public class GraphAxisGrid
	{
		private bool visible = true;
		private GraphLine grid = new GraphLine (Color.Gray, DashStyle.Dot);
	
		public bool Visible
		{
			get {return visible;}
			set {visible = value;}
		}

		public GraphLine Grid 
		{
			get {return grid;}
			set {grid = value;}
		}

 
		public GraphAxisGrid()
		{
		}

		public class GraphAxisGridTypeConverter : TypeConverter
		{
			public GraphAxisGridTypeConverter() 
			{
			}
 
			public override bool GetPropertiesSupported(ITypeDescriptorContext context) 
			{
				return true;
			}
 
			/// <summary>
			/// Returns every public property of GraphAxisGrid and ignores the value and attribute
			/// filters.
			/// </summary>
			public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, System.Attribute[] attributes) 
			{
				PropertyDescriptorCollection objectCollection = TypeDescriptor.GetProperties (typeof(GraphAxisGrid));
				return objectCollection;
			}
		}
	}
}
