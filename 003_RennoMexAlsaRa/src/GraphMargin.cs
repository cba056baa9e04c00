using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace RennoMex.AlsaRa
{
    [TypeConverter(typeof(GraphMargin.GraphMarginTypeConverter))]
	public class GraphMargin
	{
		private BitmapGraph graph;
        #region public Properties
        /// <summary>
        /// Wichtig für Invalidierung: Muss beim einbinden des Objektes gesetzt werden.
        /// </summary>
        public BitmapGraph Graph{ set { graph = value; } }
        /// <summary>
        /// Unlike AutoRange and GraphColor, the four width setters do not invalidate, so a new
        /// width shows only on the next redraw.
        /// </summary>
        public int Left  { get { return left;  } set { left  = value; } }
        public int Right { get { return right; } set { right = value; } }
        public int Top   { get { return top;   } set { top   = value; } }
        public int Bottom{ get { return bottom;} set { bottom= value; } }

        public bool AutoRange
        {
            get { return autorange; }
            set
            {
                autorange = value;
                invalidate();
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Description("GraphColor-Einstellungen")]
		public GraphColor GraphColor
		{
			get{ return graphcolor;}
			set
			{ 
				graphcolor=value;
				invalidate();
			}
		} // public GraphColor GraphColor
		#endregion public Properties
		#region private Properties
		private int left=10, right=10, top=10, bottom=10;
		private bool autorange=true;
        private GraphColor graphcolor= new GraphColor(Color.White); 
        #endregion
        
        #region Constructors

        public GraphMargin() { }
        /// <summary>
        /// Dieser Konstruktor wird verwendet, um die Bsp-Einstellungen zu haben.
        /// In der realen Anwendung wird der default-Konstruktor verwendet und in diesem
        /// Kontext gehört das Attribut "Contents".
        /// </summary>
        public GraphMargin(BitmapGraph Graph) 
		{
			graph=Graph;
            // This hands the graph's invalidate callback to the colour object so that colour edits
            // trigger a redraw. Graph must not be null here, because it is dereferenced.
            graphcolor.SetInvalidateFunction(graph.GetInvalidateFunction());
        } // public GraphMargin(BitmapGraph Graph) 
        #endregion

        void invalidate()
		{
		    // Until Graph is set, property changes cause no redraw.
		    if ( graph == null ) return;
		    var inv = graph.GetInvalidateFunction();
            if ( inv != null ) inv();
		} // private void invalidate()
        #region public Methods

        public void Draw() 
		{
            // Without a graph there is no surface to paint on, so nothing is drawn.
            if (graph == null) return;
			Graphics g=graph.Graphics;
			RectangleF spaces=graph.DrawSpace;
		
		    Brush b=GraphColor.CreateBrush();

		    // Top and bottom strips span the full width. The side strips fill only the height
		    // between them, so the corners are not painted twice. Example: a 200x100 graph with
		    // all margins 10 gives a left strip of (0,10,10,80) and a right strip of
		    // (190,10,10,80).
		    var r1 = new Rectangle(0, 0, graph.Width, top); 
            var r2 = new Rectangle(0, graph.Height - bottom, graph.Width, bottom); 
            var r3 = new Rectangle(0, top, left, graph.Height - top - bottom);
            var r4 = new Rectangle(graph.Width - right, top, right, graph.Height - top - bottom);

            g.FillRectangle(b, r1);
		    g.FillRectangle(b, r2);
		    g.FillRectangle(b, r3);
		    g.FillRectangle(b, r4);
		    b.Dispose();
		} // public void Draw() 

        /// <summary>
        /// Gibt den Namen des Fensters aus, on den Eigenschaften dieses Objektes
        /// in der PropertyGrid ausgegeben werden.
        /// </summary>
        public override string ToString()
        {
            // This fixed text is what the property grid shows as the collapsed value.
            return "GraphMargin";
        }
	    #endregion public Methods
        
        #region Type Converter

        public class GraphMarginTypeConverter : TypeConverter
        {
            public override bool GetPropertiesSupported(ITypeDescriptorContext context)
            { return true; }
            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, System.Attribute[] attributes)
            {
                // The property grid expands this object into all of its properties, whatever value
                // or attribute filter is passed.
                return TypeDescriptor.GetProperties(typeof(GraphMargin));
            } // public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, System.Attribute[] attributes)
        } // public class GraphMarginTypeConverter : TypeConverter
        #endregion Type Converter

    } // public class GraphMargin
}
