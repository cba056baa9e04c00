/*
 * Holds an indexed time range whose two ends have separate enable flags, and supports copying,
 * comparison, widening into another range and display text. Assigning Start or End through the
 * properties switches on that end's flag, so the order of assignments decides the resulting
 * Enabled state.
 */
using System;
using System.Windows.Forms;

using RennoMex.Data;
using RennoMex.CommonLib;

namespace RennoMex.Device
  {
  public class ConfigRange
    {
    private DateTime start = new DateTime(0);
    private DateTime end = new DateTime (3000, 1, 1);
    private int index;

    public int Index
      {
      get
        {
        return(index);
        }
      set
        {
        index = value;
        }
      }
    public DateTime Start
      {
      get
        {
        return(start);
        }
      set
        {
        start = value;
        startenabled = true;
        }
      }
    public DateTime End
      {
      get
        {
        return(end);
        }
      set
        {
        end = value;
        endenabled = true;
        }
      }
    /// <summary>
    /// True only when both end flags are set; setting it writes the same value to both flags.
    /// </summary>
    public Boolean Enabled
      {
      get
        {
        return(startenabled & endenabled);
        }
      set 
        {
        this.startenabled = value;
        this.endenabled = value;
        }
      }
    private Boolean startenabled;
    private Boolean endenabled;

    public ConfigRange()
      {
      }
    public ConfigRange(Int32 configindex, DateTime configstart, DateTime configend)
      {
      index = configindex;
      start = configstart;
      end = configend;
      Enabled = true;
      }
    public ConfigRange(Int32 configindex, DateTimeRange timeRange)
      {
      index = configindex;
      start = timeRange.Start;
      end = timeRange.End;
      Enabled = true;
      }
    /// <summary>
    /// Enabled reads the combined flag, so a source with only one end enabled yields a copy with
    /// both ends disabled.
    /// </summary>
    public ConfigRange(ConfigRange SourceToCopy)
      {
      index = SourceToCopy.index;
      start = SourceToCopy.start;
      end = SourceToCopy.end;
      Enabled = SourceToCopy.Enabled;
      }
    /// <summary>
    /// Enabled must be cleared last, because the Start and End setters switch their flags back on.
    /// </summary>
    public void Reset()
      {
      Start = new DateTime(0);
      End = TimeZoneClass.DateTime3000;
      Enabled = false;
      }
    /// <summary>
    /// Only index and both bounds are compared; the enable flags play no part.
    /// </summary>
    public Boolean EqualRange(ConfigRange Compare)
      {
      if (this.Index != Compare.Index || this.Start != Compare.Start || this.End !=Compare.End)
        {
        return (false);
        }
      return(true);
      }
    /// <summary>
    /// Widens Destination to cover both ranges: 10:00–12:00 merged with 09:00–11:00 becomes
    /// 09:00–12:00, and a disabled source disables Destination. Each bound that moves enables that
    /// end of Destination, so a disabled destination whose bounds both widen from an enabled source
    /// comes out enabled.
    /// </summary>
    public void UpdateDestinationConfigRange(ref ConfigRange Destination)
      {
      if (this.Start < Destination.Start)
        {
        Destination.Start = this.Start;
        }
      if (this.End > Destination.End)
        {
        Destination.End = this.End;
        }
      if (!this.Enabled)
        {
        Destination.Enabled = false;
        }
      }

    public override string ToString()
      {
      DateTime localStartTime = TimeZoneClass.GetLocalTime (this.Start);
      DateTime localEndTime = TimeZoneClass.GetLocalTime (this.End);
      DateTime localTimeNow = TimeZoneClass.DetermineLocalNow();
      if (Enabled)
        {
        String endTimeString;
        // An end still in the future, such as the default year 3000, is shown as the current local
        // time instead.
        if (localEndTime > localTimeNow)
          {
          endTimeString = localTimeNow.ToString();
          }
        else
          {
          endTimeString = localEndTime.ToString();
          }
        return localStartTime.ToString() + " - " + endTimeString;
        }
      else
        {
        return "---";
        }
      }
    }
  }
