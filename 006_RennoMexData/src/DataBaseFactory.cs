/*
 * Builds the ADO.NET objects and the SQL text that fit one chosen database kind, such as Access,
 * SQL Server, MySQL, ODBC sources, Excel, CSV or Oracle. The instance methods all switch on the
 * ProviderType of the shared settings object, so a connection, then an adapter over it, then a
 * command builder over that adapter must be made while the settings stay unchanged; each later
 * step casts its argument to the type the earlier step produced. The static helpers need no
 * instance: they map .NET types and dates to provider SQL text, build connection strings, list
 * databases and create an empty one.
 */
using System;
using System.Data.Common;
using System.Data;
using System.Collections.ObjectModel;

using System.IO;

using IWshRuntimeLibrary;
using System.Data.OleDb;
using System.Data.Odbc;

namespace RennoMex.Data
{
	/// <summary>
	/// Defines a factory to creates connection, adapter, command builder
	/// </summary>
    public class DataBaseFactory
	{
		#region Members

		//MySqlAssembly : To instanciate MySqlConnection upper in the hierarchy
		private MySqlAssemblyFactory asmfact;

		// The settings
		private DataBaseSettings settings;


		#endregion

        /// <summary>
        /// Gets the settings
        /// </summary>
        public DataBaseSettings Settings { get { return settings; } set { settings = value; } }

		/// <summary>
		/// Gets the assembly factory
		/// </summary>
		public MySqlAssemblyFactory AssemblyFactory{ get { return asmfact; } }

		/// <summary>
		/// Gets the provider type.
		/// </summary>
		public ProviderTypeEnum ProviderType { get { return settings.ProviderType; } }


		#region Constructors / Destructors

		/// <summary>
		/// Constructors
		/// </summary>
        public DataBaseFactory()
		{
            // A fresh settings object is created here, so Settings and ProviderType are usable at
            // once; callers replace or fill it before asking for connections.
            settings = new DataBaseSettings();

			try
			{
				// If the MySQL assembly factory cannot be built, the exception is swallowed and
				// asmfact stays null, so the other providers still work.
				asmfact = new MySqlAssemblyFactory();
			}
			catch
			{
			}
		}
		#endregion

		#region CommonMethods
		/// <summary>
		/// Checks if the oracle client construct is available
		/// </summary>
		/// <returns>True if oracle client is available</returns>
		public static bool HasOracleClient()
		{
			// Stays false unless a matching row is found, so an empty provider table gives false.
			bool hasoracleclient = false;

			// Do we have an OracleClient provider
            DataTable table = DbProviderFactories.GetFactoryClasses();

			foreach (DataRow rrow in  table.Rows)
			{
				// Compares the InvariantName column of each registered ADO.NET provider row
				// exactly, case included, against the Oracle client name.
				if (rrow["InvariantName"].ToString() == "System.Data.OracleClient")
				{
					hasoracleclient = true;
					break;
				}
			}

			return hasoracleclient;
		}

		/// <summary>
		/// Checks if the provider type is an ole db provider
		/// </summary>
		/// <param name="provider">The provider</param>
		/// <returns>True if is OleDb</returns>
		public static bool IsOleProvider(ProviderTypeEnum provider)
		{
			// Access, Excel and CSV are all reached through the Jet OLE DB driver, so they share
			// the OleDb classes in the create methods below.
			switch (provider)
			{
				case ProviderTypeEnum.Access:
				case ProviderTypeEnum.Excel:
                case ProviderTypeEnum.CSV:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Returns an instance of an oracle client
		/// </summary>
		/// <returns>An instance of an oracle client</returns>
		static private DbProviderFactory GetOracleFactory()
		{
            // DbProviderFactories.GetFactory throws when the invariant name is not registered, so
            // HasOracleClient can be checked first.
            DbProviderFactory factory = DbProviderFactories.GetFactory("System.Data.OracleClient");

            return factory;
		}
		#endregion

		#region CreateFromFactory
		/// <summary>
		/// Return a new instance Connection depending of the provider factory
		/// </summary>
		/// <returns>A connection object</returns>
        public DbConnection CreateConnection()
        {
            DbConnection connection = null;

			// Every member of ProviderTypeEnum has its own case; the default branch only catches
			// numeric values outside the enum.
			switch(settings.ProviderType)
			{
				
				case ProviderTypeEnum.None :
					// None is treated as a caller error rather than producing a null connection.
					throw new ArgumentException("ProviderType");
				case ProviderTypeEnum.Access:
					connection = new OleDbConnection();
					break;
				case ProviderTypeEnum.SqlClient:
					connection = new System.Data.SqlClient.SqlConnection();
					break;
				case ProviderTypeEnum.MySql:
					// The MySQL connection type is only reachable through the assembly factory,
					// which reports whether that assembly could be loaded.
					if(!asmfact.HasMySql)
					{
						throw new DataBaseException(CommonLib.ErrorCode.ErrMySqlNotPresent);
					}
					// The connection is created by type name through the assembly factory and cast
					// to DbConnection, so that type must derive from it.
					connection = (System.Data.Common.DbConnection)asmfact.CreateInstance("RennoMex.Data.MySql.OurSqlConnection");
					break;
				case ProviderTypeEnum.MySql_Odbc:
					// MySql_Odbc, FireBird, Paradox and Postgre all use a plain ODBC connection;
					// the driver or DSN is chosen later by the connection string.
					connection = new OdbcConnection();
					break;
                case ProviderTypeEnum.FireBird:
					connection = new OdbcConnection();
					break;
				case ProviderTypeEnum.Paradox:
					connection = new OdbcConnection();
					break;
				case ProviderTypeEnum.Postgre:
					connection = new OdbcConnection();
					break;
				case ProviderTypeEnum.Excel:
					connection = new OleDbConnection();
					break;
				case ProviderTypeEnum.OracleClient:
                    // The Oracle connection comes from the registered provider factory rather than
                    // a direct constructor.
                    DbProviderFactory factory = GetOracleFactory();
                    connection = factory.CreateConnection();
					break;
                case ProviderTypeEnum.CSV:
                    connection = new OleDbConnection();
                    break;

				default:
					throw new ArgumentException("ProviderType");
			}
			return connection;
		}

		/// <summary>
		/// Return a new instance DbDataAdapter depending of the provider factory
		/// </summary>
		/// <param name="selectStr"> The sql statement for the selectCommand</param>
		/// <param name="connection">The connection</param>
		/// <returns>A data adapter</returns>
        public DbDataAdapter CreateDataAdapter(string selectStr, DbConnection connection)
		{
            DbDataAdapter dbDataAdapter = null;

			// The adapter type chosen here must match the connection type made by CreateConnection
			// for the same ProviderType.
			switch(settings.ProviderType)
			{
				
				case ProviderTypeEnum.None :
					throw new ArgumentException("ProviderType");
				case ProviderTypeEnum.Access:
                    // The cast throws InvalidCastException when the connection was made for
                    // another provider, for example an OdbcConnection passed while the settings
                    // say Access.
                    dbDataAdapter = new OleDbDataAdapter(selectStr, (OleDbConnection)connection);
					break;
				case ProviderTypeEnum.SqlClient:
                    dbDataAdapter = new System.Data.SqlClient.SqlDataAdapter(selectStr, (System.Data.SqlClient.SqlConnection)connection);
					break;
				case ProviderTypeEnum.MySql:
					if(!asmfact.HasMySql)
					{
						throw new DataBaseException(CommonLib.ErrorCode.ErrMySqlNotPresent);
					}
					break;
				case ProviderTypeEnum.MySql_Odbc:
                    dbDataAdapter = new OdbcDataAdapter(selectStr, (OdbcConnection)connection);
					break;
                case ProviderTypeEnum.FireBird:
                    dbDataAdapter = new OdbcDataAdapter(selectStr, (OdbcConnection)connection);
					break;
				case ProviderTypeEnum.Paradox:
					case ProviderTypeEnum.Postgre:
                    dbDataAdapter = new OdbcDataAdapter(selectStr, (OdbcConnection)connection);
					break;
				case ProviderTypeEnum.Excel:
                    dbDataAdapter = new OleDbDataAdapter(selectStr, (OleDbConnection)connection);
					break;
				case ProviderTypeEnum.OracleClient:
					DbProviderFactory factory = GetOracleFactory();
                    dbDataAdapter = factory.CreateDataAdapter();
                    // The Oracle factory's adapter has no constructor taking SQL text, so the
                    // select command is built and attached by hand.
                    dbDataAdapter.SelectCommand = factory.CreateCommand();
					dbDataAdapter.SelectCommand.CommandText = selectStr;
					// The connection is attached as given, without a cast, because Oracle objects
					// are only handled through the base Db types.
					dbDataAdapter.SelectCommand.Connection = connection;
					break;
                case ProviderTypeEnum.CSV:
                    dbDataAdapter = new OleDbDataAdapter(selectStr, (OleDbConnection)connection);
                    break;

				default:
					throw new ArgumentException("ProviderType");
			}

            return dbDataAdapter;
		}

		/// <summary>
		/// Return a new instance DbCommandBuilder depending of the provider factory
		/// </summary>
		/// <param name="dbdataAdapter">A DbDataAdapter object</param>
		/// <returns>A DbCommandBuilder instance</returns>
        public DbCommandBuilder CreateCommandBuilder(DbDataAdapter dbdataAdapter)
		{
            DbCommandBuilder dbCommandBuilder = null;

			// The adapter must come from CreateDataAdapter under the same ProviderType, since each
			// branch casts it to one concrete adapter type.
			switch(settings.ProviderType)
			{
				
				case ProviderTypeEnum.None :
					throw new ArgumentException("ProviderType");
				case ProviderTypeEnum.Access:
					// The command builder works from the adapter's select command and can derive
					// insert, update and delete statements for it.
					dbCommandBuilder = new OleDbCommandBuilder((OleDbDataAdapter)dbdataAdapter);
					break;
				case ProviderTypeEnum.SqlClient:
					dbCommandBuilder = new System.Data.SqlClient.SqlCommandBuilder((System.Data.SqlClient.SqlDataAdapter)dbdataAdapter);
					break;
				case ProviderTypeEnum.MySql:
					if(!asmfact.HasMySql)
					{
						throw new DataBaseException(CommonLib.ErrorCode.ErrMySqlNotPresent);
					}
					break;
				case ProviderTypeEnum.MySql_Odbc:
					dbCommandBuilder = new OdbcCommandBuilder((OdbcDataAdapter)dbdataAdapter);
					break;
                case ProviderTypeEnum.FireBird:
					case ProviderTypeEnum.Paradox:
					case ProviderTypeEnum.Postgre:
					dbCommandBuilder = new OdbcCommandBuilder((OdbcDataAdapter)dbdataAdapter);
					break;
				case ProviderTypeEnum.Excel:
					dbCommandBuilder = new OleDbCommandBuilder((OleDbDataAdapter)dbdataAdapter);
					break;
				case ProviderTypeEnum.OracleClient:
					DbProviderFactory factory = GetOracleFactory();
					dbCommandBuilder = factory.CreateCommandBuilder();
					// For Oracle the builder is created empty and linked to the adapter through
					// the DataAdapter property instead of a constructor.
					dbCommandBuilder.DataAdapter = dbdataAdapter;

					break;
                case ProviderTypeEnum.CSV:
                    dbCommandBuilder =  new OleDbCommandBuilder((OleDbDataAdapter)dbdataAdapter);
                    break;

				default:
					throw new ArgumentException("ProviderType");
			}

            return dbCommandBuilder;
		}
		#endregion

		#region CommonSQLText

        /// <summary>
        /// Gets the SQL data type according the provider
        /// </summary>
        /// <param name="providerType">The provider</param>
        /// <param name="dataType">The data type</param>
        /// <param name="size">The size</param>
        /// <returns>The sql formater dataType</returns>
        public static string GetSqlTypeStr(ProviderTypeEnum providerType, Type dataType, int size)
        {
            string sqlstr = String.Empty;

            // A negative size means no size was given and becomes 30, so a string column then
            // yields VARCHAR(30); a size of 0 is kept and yields VARCHAR(0).
            if (size < 0)
            {
                size = 30;
            }

            if (dataType == typeof(Boolean))
            {
                switch (providerType)
                {
                    case ProviderTypeEnum.MySql_Odbc:
                    case ProviderTypeEnum.MySql:
                        sqlstr = @"BOOL";
                        break;
                    case ProviderTypeEnum.SqlClient:
                        sqlstr = @"BIT";
                        break;
                    case ProviderTypeEnum.Access:
                        sqlstr = @"BIT";
                        break;
                    default:
                        sqlstr = @"BIT";
                        break;
                }
            }
            else if (dataType == typeof(Byte))
            {
                switch (providerType)
                {
                    case ProviderTypeEnum.MySql_Odbc:
                    case ProviderTypeEnum.MySql:
                        // MySQL's TINYINT is signed; unsigned holds a Byte and reads back as one.
                        sqlstr = @"TINYINT UNSIGNED";
                        break;
                    case ProviderTypeEnum.SqlClient:
                        sqlstr = @"TINYINT";
                        break;
                    case ProviderTypeEnum.Access:
                        sqlstr = @"BYTE";
                        break;
                    default:
                        // Providers without their own case here, such as FireBird or Excel, get
                        // CHAR for a Byte.
                        sqlstr = @"CHAR";
                        break;
                }
            }
            else if (dataType == typeof(Int16))
            {
                sqlstr = @"SMALLINT";
            }
            else if (dataType == typeof(UInt16))
            {
                // Unsigned 16 and 32 bit values share the signed SQL types, whatever the provider.
                sqlstr = @"SMALLINT";
            }
            else if (dataType == typeof(Int32))
            {
                sqlstr = @"INTEGER";
            }
            else if (dataType == typeof(UInt32))
            {
                sqlstr = @"INTEGER";
            }
            else if (dataType == typeof(Int64))
            {
                switch (providerType)
                {
                    case ProviderTypeEnum.MySql_Odbc:
                    case ProviderTypeEnum.MySql:
                    case ProviderTypeEnum.SqlClient:
                        sqlstr = @"BIGINT";
                        break;
                    default:
                        sqlstr = @"LONG";
                        break;
                }
            }
            else if (dataType == typeof(decimal))
            {
                sqlstr = @"DECIMAL";
            }
            else if (dataType == typeof(String))
            {
                // The size only affects strings; the other types ignore it.
                sqlstr = @"VARCHAR(" + size.ToString(System.Globalization.CultureInfo.CurrentCulture) + ")";
            }
            else if (dataType == typeof(Single))
            {
                switch (providerType)
                {
                    case ProviderTypeEnum.MySql_Odbc:
                    case ProviderTypeEnum.MySql:
                        sqlstr = @"FLOAT4";
                        break;
                    case ProviderTypeEnum.Excel:
                        sqlstr = @"SINGLE";
                        break;

                    default:
                        sqlstr = @"FLOAT";
                        break;
                }
            }
            else if (dataType == typeof(Double))
            {
                switch (providerType)
                {
                    case ProviderTypeEnum.FireBird:
                        sqlstr = @"FLOAT(15)";
                        break;
                    case ProviderTypeEnum.MySql_Odbc:
                    case ProviderTypeEnum.MySql:
                        sqlstr = @"DOUBLE";
                        break;
                    case ProviderTypeEnum.Access:
                        sqlstr = @"FLOAT";
                        break;
                    default:
                        sqlstr = @"FLOAT";
                        break;
                }
            }
            else if (dataType == typeof(DateTime))
            {
                switch (providerType)
                {
                    case ProviderTypeEnum.Access:
                        sqlstr = @"DATETIME";
                        break;
                    case ProviderTypeEnum.Excel:
                        sqlstr = @"DATETIME";
                        break;
                    case ProviderTypeEnum.MySql_Odbc:
                    case ProviderTypeEnum.MySql:
                        sqlstr = @"DATETIME";
                        break;
                    case ProviderTypeEnum.SqlClient:
                        sqlstr = @"DATETIME";
                        break;

                    default:
                        sqlstr = @"TIMESTAMP";
                        break;
                }
            }

            // Types not listed, such as Guid or byte[], fall through every branch and return an
            // empty string.
            return sqlstr;
        }

		/// <summary>
		/// Gets the formated date/time string
		/// </summary>
		/// <param name="datetime">Date/time</param>
		/// <param name="providerType">The provider</param>
		/// <returns>The getted string</returns>
		public static string GetSqlDateTime(DateTime datetime, ProviderTypeEnum providerType)
		{
			// Providers without a case here return this empty string unchanged.
			string dbDateTime = string.Empty;

			switch(providerType)
			{
                case ProviderTypeEnum.Access:
					// Access literals are wrapped in # and written month/day/year with no zero
					// padding, so 5 March 2021 14:07:09 becomes #3/5/2021 14:7:9#.
					dbDateTime = "#"+datetime.Month+@"/"+datetime.Day+@"/"+datetime.Year;
					dbDateTime = dbDateTime+@" "+datetime.Hour+@":"+datetime.Minute+@":"+datetime.Second+@"#";
					break;
				case ProviderTypeEnum.SqlClient:
					// The parts are written here in year-month-day order, so 5 March 2021 gives
					// '2021-3-5 ...'.
					dbDateTime = "'"+datetime.Year+@"-"+datetime.Month+@"-"+datetime.Day;
					dbDateTime = dbDateTime+@" "+datetime.Hour+@":"+datetime.Minute+@":"+datetime.Second+"'";
					break;
				case ProviderTypeEnum.MySql:
					case ProviderTypeEnum.MySql_Odbc:
					dbDateTime = "'"+datetime.Year+@"-"+datetime.Month+@"-"+datetime.Day;
					dbDateTime = dbDateTime+@" "+datetime.Hour+@":"+datetime.Minute+@":"+datetime.Second+"'";
					break;
                case ProviderTypeEnum.CSV:
                    dbDateTime = "#" + datetime.Month.ToString() + @"/" + datetime.Day.ToString() + @"/" + datetime.Year.ToString();
					// CSV, also read through Jet, uses the same #month/day/year h:m:s# form as
					// Access.
					dbDateTime = dbDateTime+" "+datetime.Hour+@":"+datetime.Minute+@":"+datetime.Second+"#";
					break;
			}
			return dbDateTime;
		}
		#endregion

        #region DataBases

        /// <summary>
        /// Gets the data bases list
        /// </summary>
        /// <param name="Path">The path to search</param>
        /// <param name="factInt">The factory interface</param>
        /// <returns>A collection</returns>
        public static ObservableCollection<string> GetDataBases(string Path, FactoryInterface factInt)
        {
            ObservableCollection<string> databases = new ObservableCollection<string>();

            // Only for access
            DataBaseSettings dbsets = factInt.Factory.Settings;
            // The provider comes from the settings of the factory held by factInt, not from a
            // parameter.
            switch (dbsets.ProviderType)
            {
                case ProviderTypeEnum.Access:
                    // For Access every file name in the folder is listed, whatever its extension;
                    // subfolders are not searched.
                    string[] tabdbname = Directory.GetFiles(Path);
                    foreach (string str in tabdbname)
                    {
                        databases.Add(System.IO.Path.GetFileName(str));
                    }
                    break;
                case ProviderTypeEnum.SqlClient:
                case ProviderTypeEnum.MySql:
                case ProviderTypeEnum.MySql_Odbc:
                    // Server providers read the DATABASE_NAME column of each row in the
                    // "Databases" schema table fetched over the factory interface.
                    DataTable table = Tables.GetSchema(factInt, "Databases");
                    foreach (DataRow row in table.Rows)
                    {
                        databases.Add(row["DATABASE_NAME"].ToString());
                    }
                    break;
                default:
                    return databases;
            }

            return databases;
        }
        #endregion

        #region Connection String / OleDbConnectionStringBuilder


        /// <summary>
        /// Checks if a database is present
        /// </summary>
        /// <param name="dataBase">The data base name</param>
        /// <returns>True if is present</returns>
        public static bool HasDatabase(string dataBase)
        {
            // A single space is treated like an empty name; two spaces or more still count as a
            // database.
            if (String.IsNullOrEmpty(dataBase) || dataBase == @" ")
            {
                return false;
            }

            return true;
        }

		/// <summary>
		/// Returns a connection string fixed up
		/// </summary>
		/// <param name="dbaseSettings">The database's settings</param>
		/// <returns>The connection string</returns>
		public static string GetConnectionString(DataBaseSettings dbaseSettings)
		{
			string connectionString = string.Empty;

			switch (dbaseSettings.ProviderType)
			{
				case ProviderTypeEnum.Access:
                    OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder();

					// Access files are opened through the Jet 4.0 OLE DB driver.
					builder.Provider               = "Microsoft.Jet.OLEDB.4.0";
					// For the creation only, begin
                    string path;
					if(string.IsNullOrEmpty(dbaseSettings.DataBasePath))
					{
						path = dbaseSettings.DataSource;
					}
					else
					{
                        // The folder and file name are joined with a backslash; with no folder
                        // set, DataSource is used as given.
                        path = dbaseSettings.DataBasePath + @"\" + dbaseSettings.DataSource;
					}

					//For the creation only, end
					if(path.ToUpper().IndexOf(".LNK") > 0)
					{
						// When the path contains ".LNK" past its first character, compared in
						// upper case, it is a Windows shortcut and is replaced by its target path
						// through the WSH shell, so C:\db\data.lnk opens the file it points to.
						WshShell shell = new WshShell();
						IWshShortcut s = (IWshShortcut)shell.CreateShortcut(path);
						path = s.TargetPath;
					}

					builder.DataSource = path;
					connectionString   = builder.ConnectionString;
					break;
				case ProviderTypeEnum.MySql:
                    // The MySQL server is always on localhost and pooling is off, so each
                    // connection opens its own session.
                    connectionString = @"server = localhost; user id ="+
					dbaseSettings.User+@"; password = "+
					dbaseSettings.PassWord+@"; database = "+
					dbaseSettings.DataBaseName + @"; pooling = false;";
					break;
				case ProviderTypeEnum.MySql_Odbc:
                    // The ODBC variant selects the MySQL ODBC 3.51 driver by name and passes the
                    // same user, password and database.
                    connectionString = @"DRIVER={MySQL ODBC 3.51 Driver};server = localhost; uid =" + dbaseSettings.User + @"; password = " + dbaseSettings.PassWord + @"; database = " + dbaseSettings.DataBaseName + @"; pooling = false;";
					break;
                case ProviderTypeEnum.FireBird:
                    // FireBird is reached through an ODBC DSN named by DataSource.
                    connectionString = @"Dsn="+dbaseSettings.DataSource+ @";uid=" + dbaseSettings.User + @";pwd= " + dbaseSettings.PassWord + @"";
					break;
				case ProviderTypeEnum.SqlClient:
                    System.Data.SqlClient.SqlConnectionStringBuilder sbuilder = new System.Data.SqlClient.SqlConnectionStringBuilder();

					// SQL Server always targets the local SQLExpress instance with Windows
					// integrated security.
					sbuilder.DataSource = @".\SQLExpress";
					sbuilder.IntegratedSecurity = true;

					if(HasDatabase(dbaseSettings.DataBaseName))
					{
						string test = dbaseSettings.DataBaseName.ToUpper(System.Globalization.CultureInfo.CurrentCulture);

                        // A name containing .MDF in any case is attached as a database file; any
                        // other name is used as the catalog.
                        if (test.IndexOf(@".MDF", StringComparison.CurrentCulture) >= 0)
						{
							sbuilder.AttachDBFilename = dbaseSettings.DataBaseName;
						}
						else
						{
							sbuilder.InitialCatalog = dbaseSettings.DataBaseName;
						}
					}
					connectionString = dbaseSettings.DataSource;
					connectionString = sbuilder.ConnectionString;
					break;
				case ProviderTypeEnum.Excel:
                    OleDbConnectionStringBuilder eBuilder = new OleDbConnectionStringBuilder();

					eBuilder.Provider = "Microsoft.Jet.OLEDB.4.0";
					eBuilder.DataSource = dbaseSettings.DataSource;
                    // Extended Properties tells Jet to read the workbook as Excel 8.0 with the
                    // first row as column headers.
                    eBuilder["Extended Properties"] = "Excel 8.0;HDR=YES;Format=Delimited(,)";
					connectionString = eBuilder.ConnectionString;
					break;
				case ProviderTypeEnum.CSV:
                    OleDbConnectionStringBuilder cBuilder = new OleDbConnectionStringBuilder();

                    cBuilder.Provider = "Microsoft.Jet.OLEDB.4.0";
                    cBuilder.DataSource = dbaseSettings.DataSource;
                    // The text driver reads comma-delimited files with a header row; DataSource
                    // names the folder holding them.
                    cBuilder["Extended Properties"] = "text;HDR=Yes;FMT=Delimited(,);";
                    connectionString = cBuilder.ConnectionString;

					break;
				case ProviderTypeEnum.OracleClient:
					// Oracle has no builder here and returns an empty string.
					break;

				default:
					connectionString = string.Empty;
					break;
			}

			return connectionString;
		}
		#endregion

		#region DataBase and Tables
		/// <summary>
		/// Gets the full table name according the provider
		/// </summary>
		/// <param name="tableName">The table name</param>
		/// <returns>The getted full table name</returns>
		public string GetFullTableName(string tableName)
		{
			// FireBird names are wrapped in double quotes and Excel sheets in brackets with a
			// trailing $, so "Sheet1" becomes [Sheet1$]; other providers use the name unchanged.
			switch (settings.ProviderType)
			{
                case ProviderTypeEnum.FireBird:
					return "\"" + tableName + "\"";
				case ProviderTypeEnum.Excel:
					return "[" + tableName + "$]";
                default:
                    return tableName;
			}
		}

		/// <summary>
		/// Replaces a table name in the sql string
		/// </summary>
		/// <param name="sqlStr">The sql string</param>
		/// <param name="tableName">The table name</param>
		/// <returns>The new formated sql string</returns>
		public string ReplaceSqlTableName(string sqlStr, string tableName)
		{
			// Only FireBird and Excel rewrite the SQL; every other provider gets sqlStr back
			// untouched.
			switch (settings.ProviderType)
			{
				case ProviderTypeEnum.FireBird:
					case ProviderTypeEnum.Excel:
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
					sb.Append(sqlStr);
					string fulltablename = GetFullTableName(tableName);
					string upstr         = sqlStr.ToUpper(System.Globalization.CultureInfo.CurrentCulture);
					string strtable      = tableName.ToUpper(System.Globalization.CultureInfo.CurrentCulture);
					// The search is done on upper-cased copies so it ignores case, and only the
					// first occurrence is found, so "select * from sheet1" with "Sheet1" becomes
					// "select * from [Sheet1$]".
					int indexof          = upstr.IndexOf(strtable, 0, System.StringComparison.CurrentCulture);
			     	// Removing and inserting at the same index swaps the bare name for the quoted
			     	// one while the rest of the statement keeps its original case.
			     	sb.Remove(indexof, strtable.Length);
					sb.Insert(indexof, fulltablename);
				return  sb.ToString();
			}

			return sqlStr;
		}
		/// <summary>
		/// Creates a database. Only for access and sqlserver
		/// </summary>
		/// <param name="fullFileName">The full file name of the database</param>
		/// <param name="dataBase">The dataBase object</param>
		public static void CreateDataBase(string fullFileName, DataBase dataBase)
		{
			// Only Access and SQL Server create anything; the other known providers do nothing,
			// and only values outside the enum throw.
			switch (dataBase.ProviderType)
			{
				case ProviderTypeEnum.Access:
					byte[] bd = Resource1.EmptyDatabase;
			     	// FileMode.Create overwrites an existing file, so the bytes of the embedded
			     	// empty Access database replace whatever was there.
			     	FileStream fs = new FileStream(fullFileName, FileMode.Create);
					using (BinaryWriter w = new BinaryWriter(fs))
					{
						w.Write(bd);
						w.Close();
					}
					break;
				case ProviderTypeEnum.SqlClient :
					// Any ] in the name is doubled so it stays inside the bracketed identifier, so
					// a]b becomes [a]]b]; a null name gives empty brackets.
					dataBase.SqlCommand("CREATE DATABASE [" + (fullFileName ?? string.Empty).Replace("]", "]]") + "]");
					break;
				case ProviderTypeEnum.None:
				case ProviderTypeEnum.MySql:
				case ProviderTypeEnum.MySql_Odbc:
				case ProviderTypeEnum.FireBird:
				case ProviderTypeEnum.Paradox:
				case ProviderTypeEnum.Postgre:
				case ProviderTypeEnum.Excel:
				case ProviderTypeEnum.OracleClient:
				case ProviderTypeEnum.CSV:
					break;

				default:
					throw new ArgumentException("ProviderType");
			}
		}



		/// <summary>
		/// Creates the first database if doesn't exist
		/// </summary>
		/// <param name="dataBase">The dataBase object</param>
		static public void CreateFirstDataBase(DataBase dataBase)
		{
			// Creates the directory and the database depending of the OS
			string dir = RennoMex.CommonLib.AnalyzerPath.DataBaseDefaultPath;
            // The default file name CbDatabase.mdb is joined to the default data folder with a
            // backslash.
            string fullname = dir + @"\CbDatabase.mdb";

			// The folder is created for every provider, even though only Access then creates a
			// file in it.
			if(!Directory.Exists(dir))
			{
				Directory.CreateDirectory(dir);
			}

			// An existing file is left untouched, so this only writes the empty database on the
			// first run.
			if(dataBase.ProviderType == ProviderTypeEnum.Access)
			{
				if(!System.IO.File.Exists(fullname))
				{
					CreateDataBase(fullname, dataBase);
				}
			}
		}
		#endregion

	}
}
