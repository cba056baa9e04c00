/*
 * Draws a chart into an in-memory bitmap. The margin, background, two axes and a list of graph
 * objects each hold a reference back to the graph, and Draw paints them onto the image in that
 * order. Before painting, ResetAxis gives the axes the bitmap size, autoscales their ranges from
 * the object list unless an axis is in edit mode, and builds one matrix from physical values to
 * pixels that it hands to every graph object. Pan, Zoom and ZoomInOut move the axis ranges and
 * switch edit mode on, which stops autoscaling. An optional callback asks the host to repaint, and
 * the configuration can be saved to and loaded from XML.
 */
namespace RennoMex.AlsaRa {
  using System;
  using System.Drawing;
  using System.Drawing.Imaging;
  using System.Drawing.Drawing2D;
  using System.Xml;
  using System.Xml.Serialization;
  using System.IO;
  using System.Reflection;
  using System.ComponentModel;
  using System.Drawing.Design;
  using System.Windows.Forms;
  using RennoMex.CommonLib;


  /// <summary>
  /// Called after changes the host has to repaint: the Margin, Background and GraphObjectList
  /// setters, ClearCurves, Reset and Redraw.
  /// </summary>
  public delegate void GraphInvalidate();

  [Serializable]
  [TypeConverter(typeof(BitmapGraphTypeConverter))]
  [XmlRoot("XmlDocRoot")]
  public class BitmapGraph {
    /// <summary>
    /// Lets a property grid expand the graph; the properties come from the BitmapGraph type, not
    /// from the instance being edited.
    /// </summary>
    public class BitmapGraphTypeConverter : TypeConverter {
      public BitmapGraphTypeConverter () {
      }

      public override bool GetPropertiesSupported (ITypeDescriptorContext context) {
        return true;
      }

      public override PropertyDescriptorCollection GetProperties (ITypeDescriptorContext context, object value, Attribute[] attributes) {
        return TypeDescriptor.GetProperties(typeof(BitmapGraph));
      }
    } // End of class

    /// <summary>
    /// May be null; every caller checks it before invoking.
    /// </summary>
    [XmlIgnore]
    private GraphInvalidate invalidatefunction;

    [XmlIgnore]
    public Bitmap Image {
      get {return image;}
      set {image = value;}
    }
    [XmlIgnore]
    public virtual Graphics Graphics {
      // Each read creates a new Graphics over the current bitmap, so it follows any bitmap swapped
      // in by Resize or CopyToBitmap.
      get {return Graphics.FromImage(image);}
    }
    public int Width {
      get {
        if (image != null) {
          return image.Width;
        } else {
          return 0;
        }
      }
    }
    public int Height {
      get {
        if (image != null) {
          return image.Height;
        } else {
          return 0;
        }
      }
    }
    /// <summary>
    /// Reads false if either axis is null and true if either axis is editing; writing sets both
    /// axes that exist.
    /// </summary>
    public bool EditMode {
      get {
        if (xaxis == null || yaxis == null) {
          return false;
        }
        return (xaxis.EditMode || yaxis.EditMode);
      }
      set {
        if (xaxis != null) {
          xaxis.EditMode = value;
        }
        if (yaxis != null) {
          yaxis.EditMode = value;
        }
      }
    }

    [DesignerSerializationVisibility (DesignerSerializationVisibility.Content)]
    [Description("Margin-Einstellungen")]
    public GraphMargin Margin {
      get {return margin;}
      set {
        margin = value;
        if (invalidatefunction != null) {
          invalidatefunction();
        }
      }
    }

    [DesignerSerializationVisibility (DesignerSerializationVisibility.Content)]
    [Description("Background-Einstellungen")]
    public GraphBackground Background {
      get {return background;}
      set {
        background = value;
        if (invalidatefunction != null) {
          invalidatefunction();
        }
      }
    }

    [DesignerSerializationVisibility (DesignerSerializationVisibility.Content)]
    [Description("xAxis-Einstellungen")]
    public GraphAxis xAxis {
      get {return xaxis;}
      set {xaxis = value;}
    }

    [DesignerSerializationVisibility (DesignerSerializationVisibility.Content)]
    [Description("yAxis-Einstellungen")]
    public GraphAxis yAxis {
      get {return yaxis;}
      set {yaxis = value;}
    }

    public RectangleF DrawSpace {
      get {
        return GetDrawSpace();
      }
    }

    public GraphObjectList GraphObjectList {
      get {return graphobjectlist;}
      set {
        graphobjectlist = value;
        if (invalidatefunction != null) {
          invalidatefunction();
        }
      }
    }

    public void SetInvalidateFunction(GraphInvalidate InvalidateFunction) {
      invalidatefunction = InvalidateFunction;
    }

    public GraphInvalidate GetInvalidateFunction() {
      return invalidatefunction;
    }

    /// <summary>
    /// The last two rectangle values are width and height, not end points. Example: bitmap 400x300
    /// with margins left 50, top 10, right 20, bottom 30 gives (50, 10, 330, 260).
    /// </summary>
    private RectangleF GetDrawSpace() {
      int xMin = margin.Left;
      int yMin = margin.Top;
      int xMax = Width - xMin - margin.Right;
      int yMax = Height - yMin - margin.Bottom;
      return new RectangleF(xMin, yMin, xMax, yMax);
    } // End of GetDrawSpace() method


    private Bitmap image;

    EndOfRangeNotification endofrange;

    public EndOfRangeNotification EndOfRange {
      set {endofrange = value;}
      get {return endofrange;}
    }
    /// <summary>
    /// Controls which data edges may trigger the end-of-range notification in CheckEndOfRange.
    /// Reset turns all four sides on but PanHrange off, and PanHrange must be true for any
    /// notification, so it is off by default.
    /// </summary>
    public class DraggingInfo {
      bool panleft;
      bool panright;
      bool pantop;
      bool panbottom;
      bool panhrange;

      public bool PanLeft {
        get {return panleft;}
        set {panleft = value;}
      }
      public bool PanRight {
        get {return panright;}
        set {panright = value;}
      }
      public bool PanTop {
        get {return pantop;}
        set {pantop = value;}
      }
      public bool PanBottom {
        get {return panbottom;}
        set {panbottom = value;}
      }
      public bool PanHrange {
        get {return panhrange;}
        set {panhrange = value;}
      }

      public DraggingInfo () {
        Reset();
      }

      public void Reset () {
        panleft = true;
        panright = true;
        pantop = true;
        panbottom = true;
        panhrange = false;
      }
    }

    DraggingInfo paninfo = new DraggingInfo();
    public DraggingInfo PanInfo {
      set {paninfo = value;}
      get {return paninfo;}
    }

    /// <summary>
    /// Both the x axis format and the object list get the same reference time; neither may be null
    /// here.
    /// </summary>
    public void SetZeroDateTime(DateTime T) {
      xaxis.GraphFormat.ZeroDateTime = T;
      graphobjectlist.SetZeroXDateTime(T);
    }

    LanguageType language = LanguageType.English;

    public LanguageType  Language {
      set {language = value;}
      get {return language;}
    }

    GraphMargin margin;
    GraphBackground background;
    GraphAxis xaxis;
    GraphAxis yaxis;
    GraphObjectList graphobjectlist;

    /// <summary>
    /// Guards Draw against running again while a draw is still in progress.
    /// </summary>
    bool isdrawing;
    EditingNotification editnotification;

    public EditingNotification EditingNotification {
      set {editnotification = value;}
      get {return editnotification;}
    }



    /// <summary>
    /// XmlSerializer also uses this constructor in LoadXmlFile, so each load first builds and draws
    /// a 100x100 graph.
    /// </summary>
    public BitmapGraph () {
      invalidatefunction = null;
      image = new Bitmap (100, 100);
      margin = new GraphMargin(this);
      background = new GraphBackground(this);
      xaxis = new GraphAxis(this, true);
      yaxis = new GraphAxis (this, false);
      graphobjectlist = new GraphObjectList();
      Draw();
    }

    public BitmapGraph (int Width, int Height, GraphInvalidate InvalidateFunction) {
      invalidatefunction = InvalidateFunction;
      image = new Bitmap(Width, Height);
      margin = new GraphMargin(this);
      background = new GraphBackground(this);
      xaxis = new GraphAxis(this, true);
      yaxis = new GraphAxis (this, false);
      graphobjectlist = new GraphObjectList();
      Draw();
    }

    /// <summary>
    /// Sizes of zero or less are raised to 1. Drawing is skipped while either side is 1, and the
    /// host callback is not invoked.
    /// </summary>
    public void Resize(int Width, int Height) {
      if (Height <= 0) {
        Height = 1;
      }
      if (Width <= 0) {
        Width = 1;
      }
      image = new Bitmap(Width, Height);
      background = background.CopyGraphBackground(this);
      if ((Height > 1) && (Width > 1)) {
        Draw();
      }
    }

    public void ClearCurves() {
      graphobjectlist.Clear();
      if (invalidatefunction != null) {
        invalidatefunction();
      }
    }

    public void Reset () {
      graphobjectlist.Reset();
      if (invalidatefunction != null) {
        invalidatefunction();
      }
    }

    /// <summary>
    /// Compares the data extents in the object list with the visible axis ranges. Example: x range
    /// 0..100 and data 10..90 means xmin1 10 &gt; 0, so with PanLeft and PanHrange set and edit
    /// mode on, endofrange receives the pan deltas.
    /// </summary>
    private void CheckEndOfRange(double dX, double dY) {
      double xRmin;
      double xRmax;
      double yRmin;
      double yRmax;
      double xmin1 = 0.0;
      double xmax1 = 0.0;
      double ymin1 = 0.0;
      double ymax1 = 0.0;

      xRmin = xaxis.GraphFormat.RangeMin;
      xRmax = xaxis.GraphFormat.RangeMax;
      yRmin = yaxis.GraphFormat.RangeMin;
      yRmax = yaxis.GraphFormat.RangeMax;
      graphobjectlist.GetXRange(ref xmin1, ref xmax1);
      graphobjectlist.GetYRange(ref ymin1, ref ymax1);

      if (EditMode) {
        // && binds tighter than ||, so each line pairs one data edge with its side flag.
        if ((xmin1 > xRmin) && (paninfo.PanLeft) ||
            (xmax1 < xRmax) && (paninfo.PanRight) ||
            (ymin1 > yRmin) && (paninfo.PanTop) ||
            (ymax1 < yRmax) && (paninfo.PanBottom)) {
          if ((endofrange != null) && (paninfo.PanHrange)) {
            endofrange(dX, dY);
          }
        }
      }
    }

    /// <summary>
    /// Later steps paint over earlier ones, so the object list ends up on top. Draw does not call
    /// the host callback; use Redraw for that.
    /// </summary>
    public void Draw () {
      if (isdrawing) {
        return;
      }
      isdrawing = true;
      Graphics graph = Graphics;
      graph.ResetClip();

      // Must run first, because it sets the axis ranges, the object matrix and the left and bottom
      // margins that the following draws use.
      ResetAxis();

      margin.Draw();
      background.draw();
      xaxis.Draw();
      yaxis.Draw();
      graphobjectlist.Draw();
      isdrawing = false;
    }

    /// <summary>
    /// Repaints only the margin and axes, without recalculating ranges or painting the background
    /// and objects.
    /// </summary>
    public void UpdateLanguage() {
      margin.Draw();
      xaxis.Draw();
      yaxis.Draw();
    }
    
    public void Redraw() {
      Draw();
      if (invalidatefunction != null) {
        invalidatefunction();
      }
    }

    /// <summary>
    /// Same size and margin set-up as the start of ResetAxis, without autoscaling or rebuilding the
    /// object matrix.
    /// </summary>
    public void CalcMargins () {
      xAxis.GraphSize = Width;
      xAxis.GraphSize90 = Height;
      yAxis.GraphSize = Height;
      yAxis.GraphSize90 = Width;
      // Each axis takes the paint space calculated by the other axis.
      yAxis.PaintSpace90 = xaxis.CalcPaintSpace();
      xAxis.PaintSpace90 = yaxis.CalcPaintSpace();
      xAxis.Margin = margin.Right;
      yAxis.Margin = margin.Top;
    }

    private void ResetAxis () {
      xAxis.GraphSize = Width;
      xAxis.GraphSize90 = Height;
      yAxis.GraphSize = Height;
      yAxis.GraphSize90 = Width;
      yAxis.PaintSpace90 = xaxis.CalcPaintSpace();
      xAxis.PaintSpace90 = yaxis.CalcPaintSpace();
      xAxis.Margin = margin.Right;
      yAxis.Margin = margin.Top;

      double xmin = 0.0;
      double xmax = 0.0;
      double ymin = 0.0;
      double ymax = 0.0;
      DateTime xmind = TimeZoneClass.DateTime1970;
      DateTime xmaxd = TimeZoneClass.DateTime1970;
      DateTime ymind = TimeZoneClass.DateTime1970;
      DateTime ymaxd = TimeZoneClass.DateTime1970;
      if ((xaxis.GraphFormat.AutoScale) && (!(xaxis.EditMode))) {
        // The test is an exact type match, so a subclass of GraphDateTimeFormat takes the numeric
        // branch.
        if (xaxis.GraphFormat.GetType() == typeof(GraphDateTimeFormat)) {
          graphobjectlist.GetXRange(ref xmind, ref xmaxd);
          xaxis.SetRange(xmind, xmaxd, true);
        }
        else {
          graphobjectlist.GetXRange(ref xmin, ref xmax);
          xaxis.SetRange(xmin, xmax, true);
        }
      }
      if ((yaxis.GraphFormat.AutoScale) && (!(yaxis.EditMode))) {
        if (yaxis.GraphFormat.GetType() == typeof(GraphDateTimeFormat)) {
          // For a date y axis the list yields milliseconds, which the format converts to DateTime
          // before setting the range.
          graphobjectlist.GetYRange(ref ymin, ref ymax);
          ymind = yaxis.GraphFormat.GetDateTimeFromMilliSeconds(ymin);
          ymaxd = yaxis.GraphFormat.GetDateTimeFromMilliSeconds(ymax);
          yaxis.SetRange(ymind, ymaxd, true);
        } else {
          graphobjectlist.GetYRange(ref ymin, ref ymax);
          yaxis.SetRange(ymin, ymax, true);
        }
      }

      // Maps a physical point to pixels: subtract RangeMin, scale by the paint factor (y negated
      // because screen y grows downward), then add the paint offset. Example: x range starting at
      // 10, factor 3, offset 50: x = 20 maps to (20 - 10) * 3 + 50 = 80.
      Matrix matrix = new Matrix(1, 0, 0, 1, 0, 0);
      if (xaxis.GraphFormat.GetType() == typeof (GraphDateTimeFormat)) {
        matrix.Translate(-(float)xaxis.GraphFormat.RangeMin, -(float)yaxis.GraphFormat.RangeMin);
      }
      else {
        matrix.Translate(-(float)xaxis.GraphFormat.RangeMin, -(float)yaxis.GraphFormat.RangeMin);
      }
      matrix.Scale((float)xaxis.GetPaintToRangeFactor(), (float)(-(yaxis.GetPaintToRangeFactor())), MatrixOrder.Append);
      matrix.Translate((float)xaxis.GetPaintOffset(), (float)yaxis.GetPaintOffset(), MatrixOrder.Append);
      // Every object receives the same Matrix instance.
      foreach (GraphObject obj in graphobjectlist) {
        obj.ObjMatrix = matrix;
      }
      xAxis.CalcDelta();
      yAxis.CalcDelta();
      yAxis.PaintSpace90 = xaxis.CalcPaintSpace();
      xAxis.PaintSpace90 = yaxis.CalcPaintSpace();
      // The left and bottom margins are overwritten on each draw from the space the axes need.
      margin.Left = (int)xAxis.PaintSpace90;
      margin.Bottom = (int)yAxis.PaintSpace90;
      
    }

    /// <summary>
    /// Only the x range moves; the y delta is only passed to CheckEndOfRange. Example: a physical
    /// delta of 5 turns an x range of 0..100 into -5..95. Nothing is redrawn here.
    /// </summary>
    public void Pan(PointF DeltaScreen) {
      PointF coord = new PointF((DeltaScreen.X),
                                         (DeltaScreen.Y));

      double xdelta = xaxis.CalcPhysicalDeltaCoordinate(coord.X);
      double ydelta = yaxis.CalcPhysicalDeltaCoordinate(coord.Y);

      EditMode = true;
      xaxis.PanDelta -= xdelta;
      xaxis.GraphFormat.RangeMin -= xdelta;
      xaxis.GraphFormat.RangeMax -= xdelta;
      CheckEndOfRange(-xdelta, -ydelta);
    }

    /// <summary>
    /// Screen Top gives the larger physical y value because screen y is inverted, so ymin becomes
    /// RangeMax and ymax becomes RangeMin.
    /// </summary>
    public void Zoom (RectangleF ScreenRect) {
      double xmin = xaxis.CalcPhysicalCoordinate(ScreenRect.Left);
      double ymin = yaxis.CalcPhysicalCoordinate(ScreenRect.Top);
      double xmax = xaxis.CalcPhysicalCoordinate(ScreenRect.Right);
      double ymax = yaxis.CalcPhysicalCoordinate(ScreenRect.Bottom);

      EditMode = true;
      xaxis.GraphFormat.RangeMin = xmin;
      xaxis.GraphFormat.RangeMax = xmax;
      yaxis.GraphFormat.RangeMin = ymax;
      yaxis.GraphFormat.RangeMax = ymin;
      Draw();
    }

    /// <summary>
    /// Scales the distances from the cursor point to both range ends, so the value under the cursor
    /// stays in place. Example: x range 0..100, cursor at 40, factor 0.5: distances 40 and 60
    /// become 20 and 30, giving 20..70. A factor below 1 zooms in.
    /// </summary>
    public void ZoomInOut (PointF ScreenCoordinate, double xFactor, double yFactor) {
      double xcoordinate = xaxis.CalcPhysicalCoordinate(ScreenCoordinate.X);
      double ycoordinate = yaxis.CalcPhysicalCoordinate(ScreenCoordinate.Y);
      double xdeltamin = xcoordinate - xaxis.GraphFormat.RangeMin;
      double ydeltamin = ycoordinate - yaxis.GraphFormat.RangeMin;
      double xdeltamax = xaxis.GraphFormat.RangeMax - xcoordinate;
      double ydeltamax = yaxis.GraphFormat.RangeMax - ycoordinate;

      xdeltamin *= xFactor;
      xdeltamax *= xFactor;
      ydeltamin *= yFactor;
      ydeltamax *= yFactor;

      EditMode = true;
      xaxis.GraphFormat.RangeMin = xcoordinate - xdeltamin;
      xaxis.GraphFormat.RangeMax = xcoordinate + xdeltamax;
      yaxis.GraphFormat.RangeMin = ycoordinate - ydeltamin;
      yaxis.GraphFormat.RangeMax = ycoordinate + ydeltamax;
      ResetAxis();
      Draw();
    }

    public override string ToString () {
      return "Graph Bitmap";
    }

    /// <summary>
    /// Only public read/write members without XmlIgnore are written, so the bitmap and the callback
    /// are not saved.
    /// </summary>
    public void SaveXmlFile(string FileName) {
      XmlSerializer serializer = new XmlSerializer(typeof(BitmapGraph));
      TextWriter writer = new StreamWriter(FileName);
      serializer.Serialize(writer, this);
      writer.Close();
    }

    /// <summary>
    /// DTDs are ignored and the resolver is null, so no external resources are fetched while
    /// reading.
    /// </summary>
    public void LoadXmlFile (string FileName) {
      XmlSerializer serializer = new XmlSerializer(typeof(BitmapGraph));
      TextReader reader = new StreamReader(FileName);
      XmlReaderSettings settings = new XmlReaderSettings();
      settings.DtdProcessing = DtdProcessing.Ignore;
      settings.XmlResolver = null;
      XmlReader xmlreader = XmlReader.Create(reader, settings);

      BitmapGraph tempgraph = (BitmapGraph)serializer.Deserialize(xmlreader);
      CopyBitmapGraph(tempgraph);

      
      reader.Close();
      Redraw();
    }

    /// <summary>
    /// Points the loaded parts back at this graph and gives them this graph's bitmap and callback
    /// before taking them over, so later draws go to the existing image.
    /// </summary>
    private void CopyBitmapGraph(BitmapGraph Source) {
      Source.invalidatefunction = invalidatefunction;
      Source.Image = Image;
      Source.Background.Image = Background.Image;
      Source.Background.Graph = this;
      Source.xaxis.Graph = this;
      Source.yaxis.Graph = this;
      Source.margin.Graph = this;
      Source.GraphObjectList.Graph = this;
      background = Source.background;
      graphobjectlist = Source.graphobjectlist;
      margin = Source.Margin;
      xaxis = Source.xaxis;
      yaxis = Source.yaxis;
    }

    public void CopyImageToClipBoard() {
     System.Windows.Forms.Clipboard.SetImage(Image);
    }

    /// <summary>
    /// Swaps in a bitmap of the requested size, draws into it and restores the old bitmap. The
    /// background copy and the axis settings made for the new size stay in place afterwards.
    /// </summary>
    public Bitmap CopyToBitmap(int Width, int Height) {
      Bitmap newimage;
      Bitmap oldimage;
      oldimage = image;
      newimage = new Bitmap(Width, Height);
      image = newimage;

      background = background.CopyGraphBackground(this);
      ResetAxis();
      Draw();
      Bitmap returnimage = image;
      image = oldimage;
      return returnimage;
    }

    /// <summary>
    /// Renders at the size of the page margin bounds and places the image at the fixed point (15,
    /// 50).
    /// </summary>
    private void printDocument1_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e) {

      int Height;
      int Width;
      Bitmap newimage;

      Height = e.MarginBounds.Height;
      Width = e.MarginBounds.Width;
      newimage = CopyToBitmap(Width, Height);
      e.Graphics.DrawImage(newimage, new Point (15, 50));
    }
    /// <summary>
    /// Each call adds another handler, so calling it twice prints the graph twice on each page.
    /// </summary>
    public void SetupPrintBitmap (System.Drawing.Printing.PrintDocument pd) {
      pd.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument1_PrintPage);
    }




  
  } // End of class
} // End of namespace
