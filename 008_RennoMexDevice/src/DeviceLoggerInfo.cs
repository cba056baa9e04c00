/*
 * Tracks read progress for each of a device's loggers: a finished flag, first, current and
 * last-logged times and sequence numbers, and the memory each logger uses. The setters for the
 * current position also advance the last-logged position and mark the logger finished once it is
 * reached. The percent methods weigh each logger's progress by its share of memory. The per-logger
 * arrays exist only after the counting constructor or InitDeviceLoggerInfo has run.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RennoMex.CommonLib;
using RennoMex.Data;

namespace RennoMex.Device
  {
  public class DeviceLoggerInfo
    {
    /// <summary>
    /// Default logger count until InitDeviceLoggerInfo replaces it; no arrays are sized from it
    /// before then.
    /// </summary>
    protected int numloggers = 8;
    private int uniqueid;
    private Boolean[] readed;
    protected DateTime[] firsttimes;
    protected DateTime[] actualtimes;
    protected DateTime[] lastloggedtimes;
    protected int[] firstseqnumbers;
    protected int[] actualseqnumbers;
    protected int[] lastloggedseqnumbers;
    protected int[] memoryused;

    public int UniqueId
      {
      get
        {
        return (uniqueid);
        }
      set
        {
        uniqueid = value;
        }
      }
    public int[] MemoryUsed
      {
      set
        {
        memoryused = value;
        }
      }

    public DeviceLoggerInfo()
      {
      }

    public DeviceLoggerInfo (int NumberOfLoggers)
      {
      InitDeviceLoggerInfo (NumberOfLoggers);
      }

    /// <summary>
    /// Plain average over the list; an empty list divides 0.0 by 0 and yields NaN.
    /// </summary>
    public static double GetTotalSeqNumberPercent (List<DeviceLoggerInfo> devLogInfoList)
      {
      int num = devLogInfoList.Count;
      double total = 0.0;
      foreach (var item in devLogInfoList)
        {
        var progress = item.GetTotalSeqNumberPercent();
        total += progress;
        }
      return total / num;
      }

    public void SetLastLoggedTime (int LoggerIndex, DateTime value)
      {
      lastloggedtimes[LoggerIndex] = value;
      }

    public void SetLastLoggedSeqNumber (int LoggerIndex, int seqNumber)
      {
      lastloggedseqnumbers[LoggerIndex] = seqNumber;
      }

    public int GetLastLoggedSeqNumber (int LoggerIndex)
      {
      return (lastloggedseqnumbers[LoggerIndex]);
      }

    public Boolean HasFinished (int LoggerIndex)
      {
      return (readed[LoggerIndex]);
      }

    public void SetFinished (int LoggerIndex)
      {
      readed[LoggerIndex] = true;
      }

    /// <summary>
    /// Reaching beyond the last logged time moves that mark forward and marks the logger finished.
    /// </summary>
    public void SetActualTime (int LoggerIndex, DateTime ActualTime)
      {
      this.actualtimes[LoggerIndex] = ActualTime;
      if (ActualTime > lastloggedtimes[LoggerIndex])
        {
        lastloggedtimes[LoggerIndex] = ActualTime;
        readed[LoggerIndex] = true;
        }
      }

    /// <summary>
    /// Unlike the time variant, an equal sequence number also counts as finished.
    /// </summary>
    public void SetActualSeqNumber (int LoggerIndex, int actualSeqNumber)
      {
      this.actualseqnumbers[LoggerIndex] = actualSeqNumber;
      if (actualSeqNumber >= lastloggedseqnumbers[LoggerIndex])
        {
        lastloggedseqnumbers[LoggerIndex] = actualSeqNumber;
        readed[LoggerIndex] = true;
        }
      }

    public int GetActualSeqNumber (int LoggerIndex)
      {
      return (actualseqnumbers[LoggerIndex]);
      }

    /// <summary>
    /// lastloggedseqnumbers is not set in the loop and keeps the array default of 0, while all
    /// times start at 1970.
    /// </summary>
    protected virtual void InitDeviceLoggerInfo (int NumLoggers)
      {
      this.numloggers = NumLoggers;
      this.readed = new Boolean[numloggers];
      this.firsttimes = new DateTime[numloggers];
      this.actualtimes = new DateTime[numloggers];
      this.lastloggedtimes = new DateTime[numloggers];
      this.firstseqnumbers = new int[numloggers];
      this.actualseqnumbers = new int[numloggers];
      this.lastloggedseqnumbers = new int[numloggers];
      this.memoryused = new int[numloggers];
      for (int i = 0; i < numloggers; i++)
        {
        readed[i] = false;
        firsttimes[i] = TimeZoneClass.DateTime1970;
        actualtimes[i] = TimeZoneClass.DateTime1970;
        lastloggedtimes[i] = TimeZoneClass.DateTime1970;
        firstseqnumbers[i] = 0;
        actualseqnumbers[i] = 0;
        memoryused[i] = 0;
        }
      }

    /// <summary>
    /// Returns a percent from 0 to 100 that weights each logger's time ratio by its memory.
    /// Example: with memory 100 and 300, the first logger finished (ratio 1) and the second at 50 s
    /// of 100 s (ratio 0.5), the result is (100 + 150) * 100 / 400 = 62.5.
    /// </summary>
    public double GetTotalTimePercent (int NumDevices)
      {
      double[] numCircular = new double[numloggers];
      double[] weightedRead = new double[numloggers];
      double[] ratio = new double[numloggers];
      double totalMemory = 0.0;
      double weightedTotalRead = 0.0;

      for (int i = 0; i < numloggers; i++)
        {
        numCircular[i] = memoryused[i];
        totalMemory = totalMemory + numCircular[i];
        }
      // With no memory recorded the divisor becomes 1 and the sum is 0, giving 0 instead of a
      // division by zero.
      if (totalMemory == 0.0)
        {
        totalMemory = 1.0;
        }

      for (int i = 0; i < numloggers; i++)
        {
        TimeSpan firstToLogged = lastloggedtimes[i].Subtract (firsttimes[i]);
        TimeSpan firstToActual = actualtimes[i].Subtract (firsttimes[i]);

        if (readed[i])
          {
          ratio[i] = 1.0;
          }
        else if (firstToLogged.TotalSeconds <= 0.0 || firstToActual.TotalSeconds <= 0.0)
          {
          ratio[i] = 0.0;
          }
        else
          {
          double actual = firstToActual.TotalSeconds;
          double logged = firstToLogged.TotalSeconds;
          ratio[i] = actual / logged;
          }

        if (ratio[i] < 0.0)
          {
          ratio[i] = 0.0;
          }
        else if (ratio[i] > 1.0)
          {
          ratio[i] = 1.0;
          }

        weightedRead[i] = ratio[i] * numCircular[i];

        weightedTotalRead = weightedTotalRead + weightedRead[i];
        }

      weightedTotalRead = weightedTotalRead * 100 / totalMemory;

      return (weightedTotalRead);
      }

    public double GetTotalSeqNumberPercent()
      {
      double[] numCircular = new double[numloggers];
      double totalMemory = 0.0;
      double weightedTotalRead = 0.0;

      for (int i = 0; i < numloggers; i++)
        {
        numCircular[i] = memoryused[i];
        totalMemory += numCircular[i];
        }
      if (totalMemory == 0.0)
        {
        totalMemory = 1.0;
        }

      for (int i = 0; i < numloggers; i++)
        {
        double firstToLogged = lastloggedseqnumbers[i] - firstseqnumbers[i];
        double firstToActual = actualseqnumbers[i] - firstseqnumbers[i];

        // A finished logger, one with nothing logged since its first number, or one whose current
        // number equals its last logged number counts in full; negative spans count as nothing.
        // Example: with memory 200 and 200, the first logger at 25 of 100 numbers and the second
        // finished, the result is (50 + 200) * 100 / 400 = 62.5.
        if (readed[i] || firstToLogged == 0.0 || firstToLogged == firstToActual)
          {
          numCircular[i] = this.memoryused[i];
          }
        else if (firstToLogged < 0.0 || firstToActual < 0.0)
          {
          numCircular[i] = 0.0;
          }
        else
          {
          numCircular[i] = (this.memoryused[i] * firstToActual) / firstToLogged;
          }
        weightedTotalRead += numCircular[i];
        }

      weightedTotalRead = (weightedTotalRead * 100 / totalMemory);

      return (weightedTotalRead);
      }
    }
  }
