/*
 * Base context menu whose derived menus fill in check marks and a percent display; the public
 * wrappers marshal those updates to the menu's UI thread with Invoke.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using RennoMex.Language;
using RennoMex.CommonLib;
using RennoMex.AlsaRa;
using RennoMex.Interface;

namespace RennoMex.Device
  {
  public class DeviceMenu : ContextMenuStrip
    {
    public new static Form ParentForm { get; set; }
    protected Boolean loggerdatachanged = true;
    public Boolean LoggerDataChanged
      {
      get
        {
        return this.loggerdatachanged;
        }
      set
        {
        this.loggerdatachanged = value;
        }
      }

    /// <summary>
    /// Check states are refreshed before showing so they reflect the current settings.
    /// </summary>
    public void ShowMenu (Control control, Point position)
      {
      SetReadLoggerCheckedItems();
      Show (control, position);
      }

    protected virtual void SetReadLoggerCheckedItems()
    {
    }

    protected virtual void SetChecked (Boolean readingChecked, Boolean importFiles)
    {
    }

    protected virtual void SetPercent (Double perventValue)
      {
      }

    public void CheckLoggerReadMenuItems()
      {
      // Before the handle exists the request is dropped, not queued; SetLoggerPercentValue behaves
      // the same way.
      if (this.IsHandleCreated)
        {
        Invoke (new SetCheckedItemDelegate (SetReadLoggerCheckedItems));
        }
      }

    public void SetLoggerPercentValue (Double perventValue)
      {
      if (this.IsHandleCreated)
        {
        Invoke (new SetPercentDelegate (SetPercent), new object[] { perventValue });
        }
      }
    }
  }
