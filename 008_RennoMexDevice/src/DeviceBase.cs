/*
 * Serves as the base for device objects. It holds the device's address, ID, table helpers,
 * database, bus and menu, and provides empty or default virtual hooks for logger work that derived
 * devices override. ReadNextLoggerDataFromDevice resumes a logger read from the last row stored in
 * the database, writes the new rows and updates the stored UTC information.
 * ReadTableWithRestrictions reads stored config and logger rows for a where-clause and hands them
 * to the TableConverter for sorting. Both expect DeviceTable and DeviceInfo to be set first, and
 * the latter also needs TableConverter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using RennoMex.Device;
using RennoMex.Data;
using RennoMex.Language;
using RennoMex.Interface;
using RennoMex.CommonLib;

namespace RennoMex.Device

  {
  public class DeviceBase
    {
    /// <summary>
    /// firstaccess starts true and changes only through FirstAccess.
    /// </summary>
    private Boolean firstaccess = true;
    private int deviceaddress;
    private UInt32 deviceid;
    /// <summary>
    /// loggerstatus is exposed read-only, so only derived classes write it.
    /// </summary>
    protected LoggerState  loggerstatus;
    protected Boolean loggerthreadisaborting;

    private DeviceTable devicetable;
    private TableConverter tableconverter;
    private DeviceInfo  deviceinfo;
    private DeviceMenu  devicemenu;
    private Form parentform;
    private DataBase database;
    private BusSystem bussystem;
    private ThreadToolStripProgressBar progressbar;
    private List<DeviceBase> slaves;
    protected List<DeviceLoggerInfo> loggerinfos = new List<DeviceLoggerInfo>();

    private DeviceReadLoggerData readloggerdata;

    public Boolean HasCommunication
      {
      get;
      set;
      }
    public Boolean ImportLoggerData
      {
      get;
      set;
      }
    public int DeviceAddress
      {
      get
        {
        return deviceaddress;
        }
      set
        {
        this.deviceaddress = value;
        }
      }
    public UInt32 DeviceId
      {
      get
        {
        return deviceid;
        }
      set
        {
        this.deviceid = value;
        }
      }
    public Boolean LoggerThreadIsAborting
      {
      get
        {
        return (loggerthreadisaborting);
        }
      set
        {
        this.loggerthreadisaborting = value;
        }
      }
    public DeviceTable DeviceTable
      {
      get
        {
        return devicetable;
        }
      set
        {
        this.devicetable = value;
        }
      }
    public TableConverter TableConverter
      {
      get
        {
        return tableconverter;
        }
      set
        {
        this.tableconverter = value;
        }
      }
    /// <summary>
    /// Setting DeviceInfo also copies its Addr and UniqueID into DeviceAddress and DeviceId, so a
    /// null value throws here.
    /// </summary>
    public DeviceInfo DeviceInfo
      {
      get
        {
        return deviceinfo;
        }
      set 
        {
        this.deviceinfo = value;
        this.DeviceAddress = this.deviceinfo.Addr;
        this.DeviceId = (UInt32)this.deviceinfo.UniqueID;
        }
      }
    public DeviceMenu DeviceMenu
      {
      get
        {
        return this.devicemenu;
        }
      set
        {
        this.devicemenu = value;
        }
      }
    public Form ParentForm
      {
      get
        {
        return parentform;
        }
      set
        {
        this.parentform = value;
        }
      }
    public DataBase DataBase
      {
      get
        {
        return database;
        }
      set
        {
        this.database = value;
        }
      }
    public BusSystem BusSystem
      {
      get
        {
        return bussystem;
        }
      set
        {
        this.bussystem = value;
        }
      }
    public ThreadToolStripProgressBar ProgressBar
      {
      get
        {
        return progressbar;
        }

      set
        {
        this.progressbar = value;
        }
      }
    public Boolean FirstAccess
      {
      get
        {
        return (this.firstaccess);
        }

      set
        {
        this.firstaccess = value;
        }
      }
    public List<DeviceBase> Slaves 
      {
      get 
        {
        return this.slaves;
        }
      set 
        {
        this.slaves = value;
        }
      }

    public DeviceReadLoggerData ReadLoggerData
      {
      get
        {
        return readloggerdata;
        }
      set
        {
        this.readloggerdata = value;
        }
      }

    public LoggerState LoggerStatus
      {
      get
        {
        return loggerstatus;
        }
      }
    public DeviceLoggerThread LoggerThread { get; protected set; }
    /// <summary>
    /// Without parameters the device has no form, database or info, only address 1, ID 0 and a
    /// fresh menu.
    /// </summary>
    public DeviceBase()
      {
      DeviceInit (null, null, null);
      }
    public DeviceBase (Form Parent, DataBase DataBase, DeviceInfo devInfo)
      {
      DeviceInit (Parent, DataBase, devInfo);
      }

    /// <summary>
    /// Fields are assigned directly, so the address stays 1 even when devInfo carries another Addr.
    /// Only the ID is taken from devInfo, and only when devInfo is not null. Each call replaces the
    /// menu with a new one.
    /// </summary>
    public void DeviceInit (Form Parent, DataBase DataBase, DeviceInfo devInfo)
      {
      this.database = DataBase;
      this.parentform = Parent;
      this.deviceaddress = 1;
      this.deviceid = 0;
      if (devInfo != null)
        {
        this.deviceid = (UInt32)devInfo.UniqueID;
        }
      this.loggerthreadisaborting = false;
      this.deviceinfo = devInfo;
      this.devicemenu = new DeviceMenu();
      }

    public virtual Boolean HasLogger()
      {
      return false;
      }

    public virtual void ReadDeviceIdFromDevice (BusSystem BusSystem)
      {
      }
    public virtual Double ReadNextLoggerData (BusSystem BusSystem, DataBase DataBase, String TableName, ExceptionInfo exceptionInfo, Boolean roundMeanIntervals, DateTime startTime)
      {
      return 0.0;
      }
    /// <summary>
    /// Forwards the language change to every slave; an override reaches the slaves only by calling
    /// this base method.
    /// </summary>
    public virtual void UpdateLanguage (LanguageType LangType)
      {
      if (Slaves != null)
        {
        foreach (DeviceBase slave in Slaves)
          {
          slave.UpdateLanguage (LangType);
          }
        }
      }
    public virtual void WriteLoggerResetMask (int LoggerMask)
    {
    }
    public virtual void WriteLoggerEnabledMask (int LoggerMask)
      {
      }
    public virtual void WriteLoggerStopMask (int LoggerMask)
    {
    }
    public virtual int ReadLoggerEnabledMask ()
      {
      return 0;
      }
    /// <summary>
    /// Reads the next logger rows for TableInfo from the device and stores them. MaxRows and
    /// AbortTask go straight to DeviceTable.ReadLoggerData, which may set AbortTask.
    /// </summary>
    public DataTable ReadNextLoggerDataFromDevice (DataBase db, TableInfo TableInfo, BusSystem BusSystem, int MaxRows, ref Boolean AbortTask)
      {
      DeviceTable.TableBlockParameter blockparam = new DeviceTable.TableBlockParameter();
      DateTime startTime = TimeZoneClass.DateTime1970;
      DateTime endTime = TimeZoneClass.DateTime2106;
      DeviceTable.NextInfo lastNextInfo = new DeviceTable.NextInfo();

      // With no stored table or no last row, the read starts at 1970 with ID 0 and Centi 0.
      // Otherwise it continues from the last row's UTC, ID and Centi columns.
      Int32 startId = 0;
      Byte centi = 0;
      if (db.TableExists(TableInfo))
        {
        DataRow row = db.ReadLastRow(TableInfo);
        if (row != null)
          {
          startTime = (DateTime)row["UTC"];
          startId = (Int32)row["ID"];
          blockparam.StartDataId = (UInt32)(startId);

          centi = (Byte)row["Centi"];
          }
        }
      lastNextInfo.StartTime = startTime;
      lastNextInfo.CentiTime = centi;
      lastNextInfo.DataId = (UInt32)startId;

      blockparam.DeviceInfo = this.DeviceInfo;
      blockparam.ParType = TableInfo.ParameterType;
      blockparam.SubType = TableInfo.DeviceSpecific;
      blockparam.BusSystem = BusSystem;
      System.Data.DataTable dataTable = null;
      // Errors raised during the read carry the device description and are classed as a program
      // action.
      ExceptionInfo exceptionInfo = new ExceptionInfo(this.DeviceInfo.DeviceDescription, ErrorAction.ProgramAction, String.Empty);

      this.DeviceTable.ReadLoggerData (lastNextInfo, blockparam, endTime, ref dataTable, MaxRows, ref AbortTask, exceptionInfo);

      // An aborted read returns whatever rows were fetched, without writing them or updating the
      // database's UTC information.
      if (AbortTask)
        {
        return (dataTable);
        }
      // ClearFirstIdRow runs on the fetched rows before WriteTable, and the root UTC information
      // is then updated from the same table.
      db.ClearFirstIdRow (TableInfo, dataTable);

      db.WriteTable (TableInfo, dataTable);

      db.RootInfo.UpdateUtcInformation(TableInfo, dataTable);

      return (dataTable);
      }
    /// <summary>
    /// Fills datatable with the logger rows matching whereclause, merged with the device's config
    /// rows when its sub-type has a config table; otherwise tableConfig stays null. whereclause is
    /// passed by ref to the restricted read and then to SortTables.
    /// </summary>
    public void ReadTableWithRestrictions (TableInfo tblInfo, ref WhereClause whereclause, DataTable datatable)
      {
      // tblConfigInfo, built from tblInfo, is the object switched between CFG and LOG for the two
      // reads.
      TableInfo tblConfigInfo = new TableInfo (tblInfo);
      DataTable tableConfig = null;
      if (this.DeviceTable.HasConfigTable (tblConfigInfo.DeviceSpecific))
        {
        tableConfig = this.DeviceTable.CreateDeviceTable (DatenTypeEnum.CFG, tblConfigInfo.DeviceSpecific);
        tblConfigInfo.ParameterType = DatenTypeEnum.CFG;
        tableConfig = database.ReadTable (tblConfigInfo, tableConfig);
        }

      tblConfigInfo.ParameterType = DatenTypeEnum.LOG;
      DataTable tableLogger = this.DeviceTable.CreateDeviceTable (DatenTypeEnum.LOG, tblConfigInfo.DeviceSpecific);
      tableLogger = DataBase.ReadTableWithRestrictions (tblConfigInfo, ref whereclause, tableLogger);
      // When the display is set to local time, the UTC column is converted in place, so SortTables
      // receives local times under the column name UTC.
      foreach (DataRow row in tableLogger.Rows)
        {
          DateTime utc = (DateTime)row["UTC"];
        if (TimeZoneClass.TimeZoneSetting == TimeZoneType.LocalTime)
          {
          row["UTC"] = utc.ToLocalTime();
          }
        }
      TableConverter.SortTables (whereclause, tableConfig, tableLogger, tblConfigInfo.DeviceSpecific, datatable, Sprache.LanguageType);
      }

    public virtual void ImportLoggerFiles()
    {
      }

    }
  }
