/*
 * Upgrades the tables of CAM devices listed in a directory table. Each directory row is turned
 * into a table description by GetInfoFromRow. Most methods act only on CAM rows whose Version is
 * not 1, and pick the configuration or log table by setting ParameterType to CFG or LOG. Column
 * helpers add a column both to the stored table and to the in-memory DataTable, after which
 * callers re-read the table so its rows carry it. For alarm and event logs, SetEventString replays
 * each log entry into a table of ON/OFF texts per output and yields the State stored back on that
 * log row.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using RennoMex.CommonLib;

namespace RennoMex.Data {
	public static class UpdateCamTables {
		const string IntervalColumnName="Interv";
		const string FileIdColumnName="FileId";
		const string ValidColumnName="Valid";
		const string EventStateColumnName="State";
		const string AsyncColumnName="Async";

		/// <summary>
		/// Adds a Valid bool column to the stored table named by tblInfo and to dataTable. The four
		/// helpers below do the same, differing only in the column name and type.
		/// </summary>
		static void InsertValidColumn (DataBase database, TableInfo tblInfo, DataTable dataTable) {
			FactoryInterface dataFactory=database.FactoryInterface;
			string tableName=tblInfo.GetTableNameFromInfo();
			DataColumn validcolumn=new DataColumn (ValidColumnName, typeof(bool));
			dataTable.Columns.Add (validcolumn);
			Tables.AddColumn (dataFactory, tableName, validcolumn);
		}

		static void InsertFileIdColumn (DataBase database, TableInfo tblInfo, DataTable dataTable) {
			FactoryInterface dataFactory=database.FactoryInterface;
			string tableName=tblInfo.GetTableNameFromInfo();
			DataColumn fileIdColumn=new DataColumn (FileIdColumnName, typeof(int));
			Tables.AddColumn (dataFactory, tableName, fileIdColumn);
			dataTable.Columns.Add (fileIdColumn);
		}

		static void InsertAsyncColumn (DataBase database, TableInfo tblInfo, DataTable dataTable) {
			FactoryInterface dataFactory=database.FactoryInterface;
			string tableName=tblInfo.GetTableNameFromInfo();
			DataColumn asyncColumn=new DataColumn (AsyncColumnName, typeof(int));
			Tables.AddColumn (dataFactory, tableName, asyncColumn);
			dataTable.Columns.Add (asyncColumn);
		}

		static void InsertIntervalColumn (DataBase database, TableInfo tblInfo, DataTable dataTable) {
			FactoryInterface dataFactory=database.FactoryInterface;
			string tableName=tblInfo.GetTableNameFromInfo();
			DataColumn intervalColumn=new DataColumn (IntervalColumnName, typeof(int));
			Tables.AddColumn (dataFactory, tableName, intervalColumn);
			dataTable.Columns.Add (intervalColumn);
		}

		static void InsertEventStateColumn (DataBase database, TableInfo tblInfo, DataTable dataTable) {
			FactoryInterface dataFactory=database.FactoryInterface;
			string tableName=tblInfo.GetTableNameFromInfo();
			DataColumn eventstateColumn=new DataColumn (EventStateColumnName, typeof(short));
			Tables.AddColumn (dataFactory, tableName, eventstateColumn);
			dataTable.Columns.Add (eventstateColumn);
		}


		/// <summary>
		/// The last row of configTable holds, for output n, the texts last seen in columns ONn and
		/// OFFn. The state is 1 for a text starting with ON and 0 for one starting with OF.
		/// Otherwise it is 1 or 0 when the text matches the stored ON or OFF text, else 1 if ONn is
		/// empty, else 0. If the chosen slot already holds another text, a new row is appended and
		/// takes it. Example for output 3: "Door open" fills ON3 with state 1, "Door closed" fills
		/// OFF3 with 0, then "Door jammed" matches nothing, gets 0 and starts a new row.
		/// </summary>
		public static short SetEventString(DataTable configTable, int logicOut, string eventString, DateTime dataUtc) {
			DataRow configRow;
			DataRow configLastRow;
			// An empty table gets a seed row with ID 0, the data time as UTC and DateTime1970 as
			// TimeEnd, so the last-row lookup below always finds a row.
			if (configTable.Rows.Count==0) {
				configLastRow=configTable.NewRow();
				configLastRow["ID"]=configTable.Rows.Count;
				configLastRow["UTC"]=dataUtc;
				configLastRow[FileIdColumnName]=0;
				configLastRow["TimeEnd"]=TimeZoneClass.DateTime1970;
				configTable.Rows.Add (configLastRow);
			}
			configRow=configTable.Rows[configTable.Rows.Count-1];
			// logicOut must match a column suffix the table has, 1 to 32 for the table
			// CreateConfigEventTable builds; any other number makes the column lookup throw.
			string nameON="ON"+logicOut.ToString();
			string nameOFF="OFF"+logicOut.ToString();
			bool isNullON=Convert.IsDBNull (configRow[nameON]);
			bool isNullOFF=Convert.IsDBNull (configRow[nameOFF]);
			short eventState=0;

			// A prefix of "ON" or "OF" decides the state directly. Shorter strings fall through to
			// the stored-text checks.
			if (eventString.StartsWith("ON", StringComparison.Ordinal)) {
				eventState=1;
			} else if (eventString.StartsWith("OF", StringComparison.Ordinal)) {
				eventState=0;
			} else if (!isNullON && (configRow[nameON].ToString ()==eventString)) {
				eventState=1;
			} else if (!isNullOFF && (configRow[nameOFF].ToString ()==eventString)) {
				eventState=0;
			} else if (isNullON) {
				eventState=1;
			} else if (isNullOFF) {
				eventState=0;
			}
            
			bool writeError=false;
			if (eventState==1  && !isNullON && (configRow[nameON].ToString () !=eventString)) {
				writeError=true;
			} else if (eventState==0  && !isNullOFF && (configRow[nameOFF].ToString () !=eventString)) {
				writeError=true;
			}
			if (writeError) {
				DataRow newRow=configTable.NewRow();
				newRow["ID"]=configTable.Rows.Count;
				newRow["UTC"]=dataUtc;
				newRow[FileIdColumnName]=0;
				newRow["TimeEnd"]=TimeZoneClass.DateTime1970;
				configTable.Rows.Add (newRow);
				configRow=configTable.Rows[configTable.Rows.Count-1];
			}

			if (eventState==1) {
				configRow[nameON]=eventString;
			} else {
				configRow[nameOFF]=eventString;
			}
			return eventState;
		}

		/// <summary>
		/// Runs every log row through SetEventString and stores the returned state in the row's
		/// State column, so that column must already exist and Event must hold a byte. Groups other
		/// than ALARMS and EVENTS, and empty logs, return StartRow untouched. Otherwise all rows
		/// are processed whatever StartRow is, and the last row index is returned, e.g. 4 for five
		/// rows.
		/// </summary>
		public static int GetEventConfigTable(ParameterGroupEnum paramGroup, DataTable configTable, DataTable dataTable, int StartRow) {
			int numberRows;
			int logicOut;
			string eventString;
			DateTime dataUtc;
			short eventState;

			try {
				if ((paramGroup!=ParameterGroupEnum.ALARMS) && (paramGroup!=ParameterGroupEnum.EVENTS)) {
					return StartRow;
				}
				numberRows=dataTable.Rows.Count;
				if (numberRows==0) {
					return StartRow;
				}
				
				foreach (DataRow dataRow in dataTable.Rows) {		
					logicOut=(int)((byte)dataRow["Event"]);
					eventString=dataRow["Eventstr"].ToString();
					dataUtc=(DateTime)dataRow["UTC"];
					// message, state
					eventState=SetEventString (configTable, logicOut, eventString, dataUtc);
					dataRow[EventStateColumnName]=eventState;
				}
				return numberRows-1;
			} catch (Exception) {
				throw;
			}
		}

		/// <summary>
		/// Builds the in-memory template of a config event table. It has a unique ID, UTC, TimeEnd
		/// and FileId, then ON1 to ON32 and OFF1 to OFF32 of at most 20 characters each, and a bool
		/// Async column: 69 columns in all.
		/// </summary>
		private static DataTable CreateConfigEventTable() {
			DataTable dataTable=new DataTable();
			DataColumn idColumn=new DataColumn("ID",typeof(int));
			idColumn.Unique=true;
			DataColumn utcColumn=new DataColumn("UTC",typeof(DateTime));
			DataColumn timeEndColumn=new DataColumn("TimeEnd",typeof(DateTime));
			DataColumn fileIdColumn=new DataColumn(FileIdColumnName,typeof(int));
			dataTable.Columns.Add (idColumn);
			dataTable.Columns.Add (utcColumn);
			dataTable.Columns.Add (timeEndColumn);
			dataTable.Columns.Add (fileIdColumn);
			int i;
			DataColumn columnON;
			for (i=0;i<32;i++) {
				columnON=new DataColumn("ON"+(i+1).ToString(), typeof(string));
				columnON.MaxLength= 20;
				dataTable.Columns.Add (columnON);
			}
			DataColumn columnOFF;
			for (i=0;i<32;i++) {
				columnOFF=new DataColumn("OFF"+(i+1).ToString(), typeof(string));
				columnOFF.MaxLength= 20;
				dataTable.Columns.Add (columnOFF);
			}
			DataColumn asyncColumn=new DataColumn(AsyncColumnName, typeof(bool));
			dataTable.Columns.Add (asyncColumn);
			return dataTable;
		}


		/// <summary>
		/// ParameterType is forced to LOG, so a CFG row and a LOG row of the same group read the
		/// same log table. A row whose log table is missing keeps its UtcMin, and GetMaxDataUtc
		/// does the same for UtcMax.
		/// </summary>
		internal static void GetMinDataUtc (DataBase database, DataTable directoryTable) {
			TableInfo tableInfo;
			DateTime dataUtc=new DateTime();
			foreach (DataRow directoryRow in directoryTable.Rows) {
				tableInfo=new TableInfo();
				tableInfo.GetInfoFromRow (directoryRow);
				if (tableInfo.DeviceType==DeviceTypeEnum.CAM) {
					if ((((int)directoryRow["Version"])!=1) ||
						(tableInfo.DeviceSpecific==ParameterGroupEnum.ALARMS ||
						tableInfo.DeviceSpecific==ParameterGroupEnum.EVENTS)) {
						tableInfo.ParameterType=DatenTypeEnum.LOG;
						if (database.TableExists (tableInfo)) {
							dataUtc=database.ReadMinDateTime (tableInfo);
							directoryRow["UtcMin"]=dataUtc;
						}
					}
				}
			}
		}
		internal static void GetMaxDataUtc (DataBase database, DataTable directoryTable) {
			TableInfo tableInfo;
			DateTime dataUtc=new DateTime();
			foreach (DataRow directoryRow in directoryTable.Rows) {
				tableInfo=new TableInfo();
				tableInfo.GetInfoFromRow (directoryRow);
				if (tableInfo.DeviceType==DeviceTypeEnum.CAM) {
					if ((((int)directoryRow["Version"])!=1) ||
						(tableInfo.DeviceSpecific==ParameterGroupEnum.ALARMS ||
						tableInfo.DeviceSpecific==ParameterGroupEnum.EVENTS)) {
						tableInfo.ParameterType=DatenTypeEnum.LOG;
						if (database.TableExists (tableInfo)) {
							dataUtc=database.ReadMaxDateTime (tableInfo);
							directoryRow["UtcMax"]=dataUtc;
						}
					}
				}
			}
		}

		/// <summary>
		/// For ALARMS and EVENTS logs, builds the config table by replaying the whole log into it.
		/// An existing config table is read and extended; otherwise the table is created in the
		/// database and filled starting from the empty template. GetEventConfigTable writes State
		/// on each log row, so the log needs that column first, and InsertDataColumns adds it. Both
		/// tables are then written back.
		/// </summary>
		public static void InsertConfigTables (DataBase database, DataTable directoryTable) {
			SelectTableInfo tableInfo;
			string confTableName;
			DataTable confDataTable;
			string logTableName;
			DataTable logDataTable;
			foreach (DataRow directoryRow in directoryTable.Rows) {
				tableInfo=new SelectTableInfo();
				tableInfo.GetInfoFromRow (directoryRow);
				if (tableInfo.ParameterType==DatenTypeEnum.LOG && tableInfo.DeviceType==DeviceTypeEnum.CAM
					&& ((int)directoryRow["Version"])!=1) {
					if (tableInfo.DeviceSpecific==ParameterGroupEnum.ALARMS || 
						tableInfo.DeviceSpecific==ParameterGroupEnum.EVENTS) {
						tableInfo.ParameterType=DatenTypeEnum.CFG;
						confTableName=tableInfo.GetTableNameFromInfo();
						confDataTable=CreateConfigEventTable ();
						if (database.TableExists (tableInfo)) {
							confDataTable=database.ReadTable (tableInfo, -1);
						} else {
							database.CreateTable (tableInfo);
						}
							
						tableInfo.ParameterType=DatenTypeEnum.LOG;
						logTableName=tableInfo.GetTableNameFromInfo();
						logDataTable=database.ReadTable (tableInfo, -1);
						GetEventConfigTable (tableInfo.DeviceSpecific, confDataTable, logDataTable, 0);
						Tables.UpdateTable (database.FactoryInterface, confTableName, confDataTable);
						Tables.UpdateTable (database.FactoryInterface, logTableName, logDataTable);
					}
				}
			}
		}


		/// <summary>
		/// For each CAM config table, adds whichever of Interv, FileId and Async is missing, then
		/// re-reads the table so its rows include them.
		/// </summary>
		public static void InsertConfigColumns(DataBase database, DataTable directoryTable) {
			SelectTableInfo tableInfo=new SelectTableInfo();
			DataTable dataTable;

			foreach (DataRow directoryRow in directoryTable.Rows) {
				tableInfo.GetInfoFromRow (directoryRow);
				if (tableInfo.ParameterType==DatenTypeEnum.CFG && tableInfo.DeviceType==DeviceTypeEnum.CAM
					&& ((int)directoryRow["Version"])!=1) {

					dataTable=database.ReadTable (tableInfo, -1);
					if (!DataTableUtils.HasColumn (dataTable, IntervalColumnName)) {
						InsertIntervalColumn(database,tableInfo,dataTable);
					}
					if (!DataTableUtils.HasColumn (dataTable, FileIdColumnName)) {
						InsertFileIdColumn(database,tableInfo,dataTable);
					}
					if (!DataTableUtils.HasColumn (dataTable, AsyncColumnName)) {
						InsertAsyncColumn(database,tableInfo,dataTable);
					}
					dataTable=database.ReadTable (tableInfo, -1);
					// The name is taken while ParameterType is still CFG. The switch to LOG below
					// only points ReadUtcColumn at the log table; the config rows are written back
					// under this name.
					string tableName=tableInfo.GetTableNameFromInfo();
					//set new values in config table
					tableInfo.ParameterType=DatenTypeEnum.LOG;
					DataTable dataTable2;
					DateTime dataUtcMin;
					DateTime dataUtcMax;
					TimeSpan interval;
					foreach (DataRow dataRow in dataTable.Rows) {
						dataUtcMin=(DateTime)dataRow["UTC"];
						dataUtcMax=(DateTime)dataRow["TimeEnd"];
						// Interv gets the weighted spacing of the log timestamps between the row's
						// UTC and TimeEnd, passed through LimitTimeSpan. The int cast drops
						// fractions, so 59.8 seconds is stored as 59.
						dataTable2=database.ReadUtcColumn (tableInfo, dataUtcMin, dataUtcMax);
						interval=DataTableUtils.GetWeightedTimeSpan (dataTable2, "UTC",
							dataUtcMin, dataUtcMax);
						interval=UpdateDataBase.LimitTimeSpan (interval, 3); //to seconds;
						dataRow[IntervalColumnName]=(int)interval.TotalSeconds;
						dataRow[FileIdColumnName]=0;
					}
					Tables.UpdateTable (database.FactoryInterface, tableName, dataTable);
				}
			}
		}



		/// <summary>
		/// Event and alarm logs get a State column set to 0 on every row. Other logs, except
		/// OPERATOR ones, get a Valid column set to true. The table is re-read after the column is
		/// added so existing rows receive the value, and it is written back even when nothing was
		/// added.
		/// </summary>
		public static void InsertDataColumns(DataBase database, DataTable directoryTable) {
			SelectTableInfo tableInfo=new SelectTableInfo();
			DataTable dataTable;

			foreach (DataRow directoryRow in directoryTable.Rows) {
				tableInfo.GetInfoFromRow (directoryRow);
				if (tableInfo.ParameterType==DatenTypeEnum.LOG && tableInfo.DeviceType==DeviceTypeEnum.CAM
					&& ((int)directoryRow["Version"])!=1) {

					dataTable=database.ReadTable (tableInfo, -1);
					string tableName=tableInfo.GetTableNameFromInfo();
					if (tableInfo.DeviceSpecific==ParameterGroupEnum.EVENTS ||
						tableInfo.DeviceSpecific==ParameterGroupEnum.ALARMS ) {
						if (!DataTableUtils.HasColumn (dataTable, EventStateColumnName)) {
							InsertEventStateColumn(database,tableInfo,dataTable);
							dataTable=database.ReadTable (tableInfo, -1);
							foreach (DataRow configRow in dataTable.Rows) {
								configRow[EventStateColumnName]=0;
							}
						}
					} else if (tableInfo.DeviceSpecific!=ParameterGroupEnum.OPERATOR) {
						if (!DataTableUtils.HasColumn (dataTable, ValidColumnName)) {
							InsertValidColumn(database,tableInfo,dataTable);
							dataTable=database.ReadTable (tableInfo, -1);
							foreach (DataRow configRow in dataTable.Rows) {
								configRow[ValidColumnName]=true;
							}
						}
					}
					database.FactoryInterface.Connection.Close();
					Tables.UpdateTable (database.FactoryInterface,
						tableName, dataTable);

				}
			}
		}

		/// <summary>
		/// Calls UpdateConfigTable for each non-empty CAM config table with the directory row's
		/// UtcMax. UtcMax must hold a DateTime, as GetMaxDataUtc writes; a DBNull there makes the
		/// cast throw.
		/// </summary>
		public static void UpdateConfigurationTables(DataBase database, DataTable directoryTable) {
			TableInfo tableInfo;
			DataTable dataTable;
			foreach (DataRow directoryRow in directoryTable.Rows) {
				tableInfo=new TableInfo();
				tableInfo.GetInfoFromRow (directoryRow);
				if (tableInfo.ParameterType==DatenTypeEnum.CFG && tableInfo.DeviceType==DeviceTypeEnum.CAM) {
					if ((((int)directoryRow["Version"])!=1) ||
						(tableInfo.DeviceSpecific==ParameterGroupEnum.ALARMS ||
						tableInfo.DeviceSpecific==ParameterGroupEnum.EVENTS)) {
						dataTable=database.ReadTable (tableInfo, -1);
						if (dataTable.Rows.Count!=0) {
							database.UpdateConfigTable (tableInfo, ((DateTime)directoryRow["UtcMax"]), 0);
						}
					}
				}
			}
		}

		/// <summary>
		/// Drops columns Unit1 to UnitN from CAM logs, where N is 12 for MEAN1 and MEAN2, 36 for
		/// METERS, 6 for MINMAX and 0 otherwise. Any exception is swallowed and ends the loop for
		/// that table, so the columns after a failing one stay in place.
		/// </summary>
		public static void RemoveUnitRows (DataBase database, DataTable directoryTable) {
			SelectTableInfo tableInfo=new SelectTableInfo();
			foreach (DataRow directoryRow in directoryTable.Rows) {
				tableInfo.GetInfoFromRow (directoryRow);
				if (tableInfo.ParameterType==DatenTypeEnum.LOG && tableInfo.DeviceType==DeviceTypeEnum.CAM
					&& ((int)directoryRow["Version"])!=1) {
					string logTableName=tableInfo.GetTableNameFromInfo();
					int num=0;
					switch (tableInfo.DeviceSpecific) {
						case ParameterGroupEnum.MEAN1: case ParameterGroupEnum.MEAN2: 
							num=12;
							break;
						case ParameterGroupEnum.METERS: 
							num=36;
							break;
						case ParameterGroupEnum.MINMAX:
							num=6;
							break;
					}
					try {
						for (int i=0;i<num;i++) {
							string columnName="Unit"+(i+1).ToString(CultureInfo.CurrentCulture);
							Tables.RemoveColumn (database.FactoryInterface, logTableName, columnName);
						}
					} catch {} //nothing
				}
			}
		}
	}
}
