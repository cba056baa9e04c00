#region Using directives

using System;
using System.Windows.Forms;
using System.Drawing;
#endregion

namespace RennoMex.AlsaRa
  {
  /// <summary>
  /// Description of ImageListBox.
  /// </summary>
  public class ImageListBox : ListBox
  {                   
    private ImageList imagelist;
    
    public ImageList ImageList
    {
    get {return imagelist;}
    set {imagelist = value;}
    }
    
    public ImageListBox() 
    {
     DrawMode = DrawMode.OwnerDrawFixed;                 			
    }
    
    /// <summary>
    /// Fills the list with one item per image in the list order and selects the first; with an
    /// empty image list, setting SelectedIndex to 0 throws.
    /// </summary>
    public void GetImageListInfo()
    {
    if (imagelist == null) return;			
    Items.Clear();
    for (int ix=0; ix<imagelist.Images.Count; ix++)
      Items.Add(new ImageListItem(ix));
    SelectedIndex=0;
    }
       
    protected override void OnDrawItem(DrawItemEventArgs e)
    {
    // Without an image list nothing is drawn, not even the base item.
    if (imagelist == null) return;
    e.DrawFocusRectangle();		
    Size s = imagelist.ImageSize;
    try
    {
      ImageListItem il = (ImageListItem) Items[e.Index];
      if (il.ImageIndex != -1)
      {
      // The image is taken by row index, not by the item's ImageIndex, so rows must stay in
      // image-list order.
      Image image = imagelist.Images[e.Index];
      int sheight = Math.Min(Height, e.Bounds.Height)-4;
      // scrollbar width = 15 at least
      int swidth = Width-15;
      if (swidth<10) swidth = 10;
      // The picture is squared to fit the control height (or the row height if smaller),
      // leaving at least 15 pixels for the scrollbar; a 100x80 box gives 76x76.
      if (swidth > sheight) swidth = sheight;
      Rectangle rectScrImage = new Rectangle(e.Bounds.X,e.Bounds.Y,swidth,sheight);
      e.Graphics.DrawImage(image,rectScrImage);
      }	
      // Drawing a row also selects it, so the last row painted becomes the selection.
      SelectedIndex = e.Index;
    }
    catch
    {
    }						
    base.OnDrawItem (e);      
    }
    #region ImageListItem
    public class ImageListItem
    {
    private int imageindex=-1;
    
    public int ImageIndex
    {
    get{return imageindex;}
    set{imageindex = value;}
    }
    
    public ImageListItem(int Index)
    {
      imageindex = Index;
    }
    }
    #endregion
  }
  }
