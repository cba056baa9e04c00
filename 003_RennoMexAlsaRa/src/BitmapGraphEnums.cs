namespace RennoMex.AlsaRa {
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
  public enum FormatType {
    NUMERIC = 0,
    DATETIME = 1,
  }

  public enum CurveType  {
    XY_PLOT = 0,
    VERTICAL_BAR = 1,
    XY_STEP = 2,
    XY_POINT = 3
  }

  public struct GraphCursorInformation {
    public float ScreenX;
    public float ScreenY;
    public float PhysY;
    public float ScaledPhysY;
    public string Description;
    public string CurveName;
    public Color FontColor;
  }

  public delegate void EditingNotification();

  /// <summary>
  /// Returns one entry per curve for the cursor at the given screen position, with values formatted
  /// by FormatString. GraphEdit.Paint reads the last two entries of the returned list: the
  /// second-to-last as a time in milliseconds and the last as a physical value.
  /// </summary>
  public delegate List<GraphCursorInformation> GetVerticalCursorInformation(double ScreenX, double ScreenY, string FormatString);
  public delegate void GetPanInformation();

  /// <summary>
  /// Values are single bits, so corners combine with bitwise OR; All is 15.
  /// </summary>
  public enum RectangleCorners {
    None = 0,
    TopLeft = 1,
    TopRight = 2,
    BottomLeft = 4,
    BottomRight = 8,
    All = 1+2+4+8
  }

  public enum GraphEditMode {
    None,
    PanHorizontal,
    WindowZoom,
    VerticalCursor1,
    VerticalCursor2
  }

  /// <summary>
  /// The deltas are physical axis units; Pan passes the negated pan amounts.
  /// </summary>
  public delegate void EndOfRangeNotification(double DeltaX, double DeltaY);


}
