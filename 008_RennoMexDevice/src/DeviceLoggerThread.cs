using System;
using System.Threading;

using RennoMex.CommonLib;

namespace RennoMex.Device
  {
  /// <summary>
  /// One worker per device that reads the device's logger into the database. A pass calls the
  /// device's ReadNextLoggerData again and again; the value it returns is the read progress in
  /// percent (from the device's DeviceLoggerInfo), and 100 or more means the device is done.
  /// STOP_ON_FIRST_READ and PERIODICALLY read one pass per start (SystemLoggerThread starts the
  /// next cycle), ENDLESS starts the next pass until it is stopped. The worker never waits on the
  /// UI thread, so the UI thread may wait for IsRunning to fall.
  /// </summary>
  public class DeviceLoggerThread
    {
    private DeviceBase device;
    private Thread thread;
    private volatile Boolean isrunning;
    private volatile String errormessage = String.Empty;
    private Double progresspercent;

    /// <summary>
    /// Start time of the data server settings, handed to every device's ReadNextLoggerData.
    /// </summary>
    public static DateTime StartTime { get; set; } = TimeZoneClass.DateTime1970;

    public Boolean Enabled { get; set; }
    public ServerReadMode ServerMode { get; set; }
    public Boolean StopOnError { get; set; }
    public Boolean RoundMeanIntervals { get; set; }
    public NotifyExceptionDelegate NotifyException { get; set; }
    /// <summary>
    /// Handed to the device's ImportLoggerData at the next start, then cleared, so only that
    /// start reads the imported files.
    /// </summary>
    public Boolean ImportFiles { get; set; }

    public Boolean IsRunning
      {
      get
        {
        return isrunning;
        }
      }
    public String ErrorMessage
      {
      get
        {
        return errormessage;
        }
      }
    public Double ProgressPercent
      {
      get
        {
        return progresspercent;
        }
      }

    public DeviceLoggerThread (DeviceBase Device)
      {
      this.device = Device;
      // A device's logger may be read on its own (its menu, an import) until the user stops
      // reading all loggers.
      this.Enabled = true;
      }

    /// <summary>
    /// Does nothing while the worker still runs.
    /// </summary>
    public void StartLoggerThread()
      {
      if (isrunning)
        {
        return;
        }
      errormessage = String.Empty;
      progresspercent = 0.0;
      device.ImportLoggerData = ImportFiles;
      ImportFiles = false;
      device.LoggerThreadIsAborting = false;
      isrunning = true;
      thread = new Thread (LoggerThreadFunction);
      thread.IsBackground = true;
      thread.Name = "DeviceLoggerThread";
      thread.Start();
      }

    /// <summary>
    /// Asks the worker to end and returns at once; IsRunning falls when it has ended.
    /// </summary>
    public void StopLoggerThread()
      {
      device.LoggerThreadIsAborting = true;
      }

    private void LoggerThreadFunction()
      {
      try
        {
        ExceptionInfo exceptionInfo = new ExceptionInfo (device.DeviceInfo.DeviceDescription, ErrorAction.ReadLogger, String.Empty);
        while (ReadLoggerPass (exceptionInfo) && ServerMode == ServerReadMode.ENDLESS && !device.LoggerThreadIsAborting)
          {
          Thread.Sleep (500);
          // The next pass starts over as a fresh read of the device.
          device.FirstAccess = true;
          }
        }
      catch (Exception ex)
        {
        ReportError (ex);
        }
      isrunning = false;
      }

    /// <summary>
    /// False when an error stops the worker.
    /// </summary>
    private Boolean ReadLoggerPass (ExceptionInfo exceptionInfo)
      {
      try
        {
        while (!device.LoggerThreadIsAborting)
          {
          progresspercent = device.ReadNextLoggerData (device.BusSystem, device.DataBase, LoggerDataBase.LoggerTableName, exceptionInfo, RoundMeanIntervals, StartTime);
          if (progresspercent >= 100.0)
            {
            break;
            }
          }
        }
      catch (Exception ex)
        {
        // Without StopOnError the error only ends this pass.
        ReportError (ex);
        return !StopOnError;
        }
      return true;
      }

    private void ReportError (Exception ex)
      {
      // A worker asked to stop reports nothing more: as the program ends, Mono aborts it after the
      // main window, which would show the error, is gone.
      if (device.LoggerThreadIsAborting)
        {
        return;
        }
      if (NotifyException != null)
        {
        NotifyException (ex);
        }
      // Read after the handler, which sets the error language of the message.
      errormessage = ex.Message;
      }
    }
  }
