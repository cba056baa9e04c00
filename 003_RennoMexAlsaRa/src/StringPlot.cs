/*
 * Draws text labels anchored at points on a graph, each with a line from its point up to a label
 * on a semi-transparent white box. Before drawing, the vertical positions are spread apart so
 * labels at most one text height apart do not overlap and stay inside the Y axis range. Draw and
 * GetVerticalCursorInformation both convert the coordinates to screen units, reset offsety and
 * call ReOrderY, which stores a per-label vertical shift in offsety instead of moving the anchors.
 * NameList, NameCoordinates, NameColors and CurveEnabled are parallel arrays indexed the same way,
 * and GetYRange widens the axis range so the labels fit.
 */
namespace RennoMex.AlsaRa {
   using System.Collections.Generic;
   using System.Drawing;

public class StringPlot : GraphObject{      
   private string[] namelist;
   private PointF[] namecoordinates;
   private GraphColor[] namecolors;
   /// <summary>
   /// When a flag is true the stored coordinate of that axis is already in screen units; otherwise
   /// it is physical and is converted through the axis.
   /// </summary>
   private bool screenXcoordinates=true;
   private bool screenYcoordinates=false;
   private float offsetx;
   /// <summary>
   /// Vertical shift per label, filled by ReOrderY and added to the anchor Y when drawing; it must
   /// have one slot per name.
   /// </summary>
   private float[] offsety;
   private bool[] enabled;

public string[] NameList{
   get {return namelist;  }
   set {namelist=value; }
}
public PointF[] NameCoordinates{
   get {return namecoordinates;  }
   set {namecoordinates=value;}
}
public GraphColor[] NameColors{
   get {return namecolors;  }
   set {namecolors=value;}
}
public float OffsetX{
   get {return offsetx;  }
   set {offsetx=value;}
}
public bool[] CurveEnabled{
   get {return enabled;  }
   set {enabled=value;  }
}

public StringPlot(){
}

public StringPlot(BitmapGraph bmGraph,GraphInvalidate ParentInval){
   graph=bmGraph;
   Xaxis=bmGraph.xAxis;
   Yaxis=bmGraph.yAxis;
   invalidatefunction = ParentInval;
}




/// <summary>
/// Spreads the values of Y so that, taken in ascending order, neighbours are at least DescrHeight
/// apart and stay near the Ymin to Ymax band, changing Y in place. Descriptions is not read.
/// </summary>
public static float[] ReorderY(float[] Y, string[] Descriptions, int NumCurves,
                           float Ymin, float Ymax, float DescrHeight) {

    float[] OrderedY=new float[NumCurves];
    int[] order=new int[NumCurves];
    for (int i=0;i<NumCurves;i++) {
       order[i]=i;
       OrderedY[i]=0;
    }
    // preordering
    for (int i=0;i<NumCurves-1;i++) {
       for (int j=i+1;j<NumCurves;j++) {
          if (Y[order[i]]>Y[order[j]]) {
            int tmp=order[i];
            order[i]=order[j];
            order[j]=tmp;
          }
       }
    }
    // iterative correction loop
    for (int iterations=0,limit=NumCurves*NumCurves;iterations<limit;iterations++) {
       bool change=false;
       // up raising
       float actY;
       float dy=0;
       actY=Ymin;
       for (int i=0;i<NumCurves;i++) {
          actY+=DescrHeight;
          if (i<NumCurves-1) {
             dy=Y[order[i+1]]-Y[order[i]];
             // Example with DescrHeight 10 and sorted values 100, 105, 130: the gap 5 lifts the
             // second to 110, the third must be at least 120 and stays at 130.
             if (dy>=0 && dy<=DescrHeight) {
                change=true;
                // raise following
                for (int j=i+1;j<NumCurves;j++) {
                   float plus=DescrHeight*(j-i);
                   if (Y[order[j]]<Y[order[i]]+plus) {
                     Y[order[j]]=Y[order[i]]+plus;
                   }
                }
             }
          }
       }
       // down lowering
       actY=Ymax;
       // Clamps from the highest value downwards so the k-th from the top is at most Ymax minus k
       // times DescrHeight, stopping at the first one already in range.
       for (int i=NumCurves-1;i>0;i--) {
          actY-=DescrHeight;
          float y=Y[order[i]];
          if (Y[order[i]]>actY) {
             Y[order[i]]=actY;
             change=true;
          }
          else
             break;
       }
       // down raising
       actY=Ymin;
       for (int i=NumCurves-2;i>0;i--) {
          dy=Y[order[i+1]]-Y[order[i]];
          if (dy<0 && dy>=-DescrHeight) {
             change=true;
             // raise preceding
             for (int j=i-1;j>0;j--) {
                float plus=DescrHeight*(i-j);
                if (Y[order[j]]>Y[order[i]]-plus) {
                   Y[order[j]]=Y[order[i]]-plus;
                }
             }
          }
       }
       // up lowering
       actY=Ymin;
       // Clamps from the lowest value upwards so the k-th from the bottom is at least Ymin plus k
       // times DescrHeight, stopping at the first one already in range.
       for (int i=0;i<NumCurves;i++) {
          actY+=DescrHeight;
          if (Y[order[i]]<actY) {
             Y[order[i]]=actY;
             change=true;
          }
          else
             break;
       }
       if (!change) break;
    }
    // The result is the same array that was passed in, now changed.
    return Y;
}


/// <summary>
/// Needs namelist to be set; the new array has one zeroed offset per name.
/// </summary>
public void ResetOffsetY(){
    offsety=new float[namelist.Length];
    for (int i=0;i<namelist.Length;i++)
       offsety[i]=0;
}

/// <summary>
/// Applies the static spreading to the stored anchors themselves, working in screen units and
/// writing the results back to NameCoordinates in their original units.
/// </summary>
public void ReorderY(float TextHeight) {
     float Ymax=(float)Yaxis.GraphFormat.RangeMax;
     float Ymin=(float)Yaxis.GraphFormat.RangeMin;
     int DescrLen=namecoordinates.Length;
     float[] ypos=new float[DescrLen];
     PointF[] funcoordinates=(PointF[])namecoordinates.Clone();
     if (!screenYcoordinates) {
       Ymax = (float)Yaxis.CalcScreenCoordinate(Ymax);
       Ymin = (float)Yaxis.CalcScreenCoordinate(Ymin); 
       for (int i = 0; i < funcoordinates.Length; i++) {
         funcoordinates[i].Y = (float)Yaxis.CalcScreenCoordinate(funcoordinates[i].Y);
      }
     }
     for (int i=0;i<DescrLen;i++) {
        ypos[i]=funcoordinates[i].Y;
     }
     ResetOffsetY();
     // The screen value of the range maximum goes into the Ymin argument and that of the minimum
     // into Ymax.
     ypos=ReorderY(ypos,NameList,DescrLen,Ymax,Ymin,TextHeight);
     for (int i=0;i<DescrLen;i++) {
        if (!screenYcoordinates) {
          ypos[i] = (float)Yaxis.CalcPhysicalCoordinate(ypos[i]);
       }
        namecoordinates[i].Y =ypos[i];
     }
}
/// <summary>
/// Same spreading as the static ReorderY, but on ScaledCurve Y plus the current offsety, leaving
/// the anchors untouched and keeping only the shift in offsety. ScaledCurve and offsety must both
/// have at least namelist.Length entries, so ResetOffsetY runs first.
/// </summary>
public void ReOrderY (float TextHeight, PointF[] ScaledCurve) {
     int DescrLen=namelist.Length;
     float[] ypos = new float[DescrLen];
     float Ymax = (float)Yaxis.GraphFormat.RangeMax;
     float Ymin = (float)Yaxis.GraphFormat.RangeMin;
     if (!screenYcoordinates) {
       Ymax = (float)Yaxis.CalcScreenCoordinate(Ymax);
       Ymin = (float)Yaxis.CalcScreenCoordinate(Ymin);
     }
       // The lower clamp bound is moved one text height inward so a label drawn above its point
       // keeps its full height inside the range.
       Ymin += TextHeight;
    int[] order = new int[DescrLen];
    for (int i = 0; i < DescrLen; i++) {
       order[i] = i;
       ypos[i] = ScaledCurve[i].Y + offsety[i];
    }
    // preordering
    for (int i = 0; i < DescrLen - 1; i++) {
       for (int j = i + 1; j < DescrLen; j++) {
          if (ypos[order[i]] > ypos[order[j]]) {
             int tmp = order[i];
             order[i] = order[j];
             order[j] = tmp;
          }
       }
    }
    // iterative correction loop
    for (int iterations = 0, limit = DescrLen * DescrLen; iterations < limit;
        iterations++) {
       bool change = false;
       float actY;
       float dy=0;
       // up raising
       actY = Ymax;
       for (int i = 0; i < DescrLen; i++) {
          actY += TextHeight;
          if (i < DescrLen - 1) {
             dy = ypos[order[i + 1]] - ypos[order[i]];
             if (dy >= 0 && dy <= TextHeight) {
                change = true;
                // raise following
                for (int j = i + 1; j < DescrLen; j++) {
                   float plus = TextHeight * (j - i);
                   if (ypos[order[j]] < ypos[order[i]] + plus) {
                      ypos[order[j]] = ypos[order[i]] + plus;
                   }
                }
             }
          }
       }
       // down lowering
       actY = Ymin;
       for (int i = DescrLen - 1; i > 0; i--) {
          actY -= TextHeight;
          float y = ypos[order[i]];
          if (ypos[order[i]] > actY) {
             ypos[order[i]] = actY;
             change = true;
             }
             else
                break;
          }
       // down raising
       actY = Ymax;
       for (int i = DescrLen - 2; i > 0; i--) {
          dy = ypos[order[i + 1]] - ypos[order[i]];
          if (dy < 0 && dy >= -TextHeight) {
             change = true;
             // raise preceding
             for (int j = i - 1; j > 0; j--) {
                float plus = TextHeight * (i - j);
                if (ypos[order[j]] > ypos[order[i]] - plus) {
                   ypos[order[j]] = ypos[order[i]] - plus;
                }
             }
          }
       }
       // up lowering
       actY = Ymax;
       for (int i = 0; i < DescrLen; i++) {
          actY += TextHeight;
          if (ypos[order[i]] < actY) {
             ypos[order[i]] = actY;
             change = true;
          }
          else
             break;
       }
       if (!change) break;
    }
    // store the offset
    for (int i = 0; i < DescrLen; i++) {
       // Example: an anchor at screen Y 200 spread to 215 stores 15, which Draw adds to the anchor
       // Y.
       offsety[i] = ypos[i] - ScaledCurve[i].Y;
    }
}

/// <summary>
/// Returns without drawing when there is no matrix, no graph or no label coordinates. Labels are
/// drawn unrotated, clipped to the graph area, using the height of the first name as the spacing
/// for all of them.
/// </summary>
public override void Draw() {
            if (ObjMatrix == null )
                return;
            if (graph == null) return;
            if (namecoordinates.Length == 0) return;
            // Any exception while drawing is swallowed, so a failing label draw leaves the plot
            // partly drawn instead of failing the caller.
            try {
            System.Drawing.Graphics g = graph.Graphics;
            PointF[] funcoordinates;
            Font textfont = Yaxis.AxisFont;
            funcoordinates = (PointF[])namecoordinates.Clone();
            if (!screenXcoordinates) {
            for (int i = 0; i < funcoordinates.Length; i++) {
                funcoordinates[i].X = (float)Xaxis.CalcScreenCoordinate(funcoordinates[i].X);
                }

            }
            if (!screenYcoordinates) {
            for (int i = 0; i < funcoordinates.Length; i++) {
               funcoordinates[i].Y = (float)Yaxis.CalcScreenCoordinate(funcoordinates[i].Y);
               }
            }

            ResetOffsetY();
            g.ResetTransform();
            g.SetClip(graph.DrawSpace);
            int len = namelist.Length;
            SizeF size = g.MeasureString(namelist[0], textfont);
             ReOrderY(size.Height, funcoordinates);
            for (int i = 0; i < namelist.Length; i++) {
                if (enabled[i]) {
                    PointF p2=new PointF();
                    Brush brush;
                         size = g.MeasureString(namelist[i], textfont);
                         brush = new SolidBrush(namecolors[i].Color);
                    Brush backbrush = new SolidBrush(Color.FromArgb(220, Color.White));

                    Pen pen = new Pen(brush);
                    // The label box sits one text height above the spread position and OffsetX to
                    // the right of the anchor, and the line runs from the anchor to its top-left
                    // corner.
                    p2.Y = funcoordinates[i].Y + offsety[i] - size.Height;
                    p2.X = funcoordinates[i].X + offsetx;
                    g.DrawLine(pen, funcoordinates[i],p2);
                    g.FillRectangle(backbrush, p2.X, p2.Y, size.Width, size.Height);
                    g.DrawString(namelist[i], Yaxis.AxisFont, brush, p2);
                }
                }
            }
            catch {}
}
/// <summary>
/// Widens Min and Max so every label Y fits, working in physical units and converting screen-unit
/// coordinates first.
/// </summary>
public override void GetYRange(ref double Min, ref double Max) {
    PointF[] CompleteCurve=(PointF[])namecoordinates.Clone();
    float DataHeight;
    
   // tranform the current plot  to physical     

   if (screenYcoordinates) {
      for (int i=0;i<CompleteCurve.Length;i++) {
         CompleteCurve[i].Y=(float)Yaxis.CalcPhysicalCoordinate(CompleteCurve[i].Y);
      }             
   }
   float Ymin = (float)Min;
   float Ymax = (float)Max;
   // Headroom above a label: the physical height the axis computes for 20 between the current
   // limits.
   DataHeight = (float)Yaxis.CalcPhysicalDeltaCoordinate(20, Ymin, Ymax);        
    
   // cycle the points of the function to retrieve the minimum Y and maximum Y
   for (int i=0;i<CompleteCurve.Length;i++) {
      float ypos=CompleteCurve[i].Y;
      if (ypos<Ymin) {
         Ymin=ypos;
      }
      // Example: Min 0, Max 10, headroom 2 and a label at 9 gives 9 greater than 8, so Max becomes
      // 11.
      if (ypos>Ymax-DataHeight) {
         Ymax=CompleteCurve[i].Y+DataHeight;
      }
   }
   Min=Ymin;
   Max=Ymax;
}
/// <summary>
/// Runs the same conversion and spreading as Draw and returns one entry per coordinate with its
/// name and colour, including disabled labels.
/// </summary>
public List<GraphCursorInformation> GetVerticalCursorInformation(double ScreenX, double ScreenY) {
   List<GraphCursorInformation> CursorInfoList = new List<GraphCursorInformation>();
   System.Drawing.Graphics g = graph.Graphics;
   PointF[] funcoordinates;
   Font textfont = Yaxis.AxisFont;
   funcoordinates = (PointF[])namecoordinates.Clone();
   if (!screenXcoordinates) {
      for (int i = 0; i < funcoordinates.Length; i++) {
         funcoordinates[i].X = (float)Xaxis.CalcScreenCoordinate(funcoordinates[i].X);
      }

   }
   if (!screenYcoordinates) {
      for (int i = 0; i < funcoordinates.Length; i++) {
         funcoordinates[i].Y = (float)Yaxis.CalcScreenCoordinate(funcoordinates[i].Y);
      }
   }
   ResetOffsetY();
   g.ResetTransform();
   g.SetClip(graph.DrawSpace);
   SizeF size = g.MeasureString(namelist[0], textfont);
   ReOrderY(size.Height, funcoordinates);
   for (int i = 0; i < funcoordinates.Length; i++) {
      GraphCursorInformation curve = new GraphCursorInformation();
      // The reported position is the anchor in screen units; the offsets from ReOrderY are not
      // added.
      curve.ScreenX = funcoordinates[i].X;
      curve.ScreenY = funcoordinates[i].Y;
      curve.Description = namelist[i];
      curve.FontColor = namecolors[i].Color;
      CursorInfoList.Add(curve);
   }
   return CursorInfoList;
}
}
}
