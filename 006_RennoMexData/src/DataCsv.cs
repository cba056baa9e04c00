/*
 * Reads and writes DataTables as CSV files in the folder named by a connection's DataSource, and
 * builds an OLE DB UPDATE command from a table's columns. Reads go through the ODBC text driver.
 * Writes quote each value and join fields with a separator, which the public
 * FactoryInterface-based methods set to a semicolon. Updating a file reads it into a clone of the
 * incoming table's schema, merges the incoming rows by their integer ID column, and then rewrites
 * the whole file with a header; appending writes rows only, with no header. ConvertType supplies
 * the DbType for each command parameter.
 */
namespace RennoMex.Data
{
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Data.Odbc;
    using System.Data.OleDb;
    using System.IO;
    using RennoMex.CommonLib;

    public class DataCsv
    {
         #region Private Methods

        /// <summary>
        /// Maps a DbType to the CLR type used for it. Any DbType without a case here, such as Byte,
        /// DateTime2, DateTimeOffset or Xml, returns typeof(DBNull).
        /// </summary>
        private static System.Type ConvertDbType(DbType dbType)
        {
            Type type = typeof(DBNull);
            switch (dbType)
            {
                case DbType.String:

                    type = typeof(string);
                    break;

                case DbType.UInt64:

                    type = typeof(ulong);
                    break;

                case DbType.Int64:

                    type = typeof(long);
                    break;

                case DbType.Int32:

                    type = typeof(int);
                    break;

                case DbType.UInt32:

                    type = typeof(uint);
                    break;

                case DbType.Single:

                    type = typeof(float);
                    break;

                // Date, DateTime and Time all map to DateTime, so mapping back through ConvertType
                // gives DbType.DateTime for each of them.
                case DbType.Date:

                    type = typeof(System.DateTime);
                    break;

                case DbType.DateTime:

                    type = typeof(System.DateTime);
                    break;

                case DbType.Time:

                    type = typeof(System.DateTime);
                    break;

                case DbType.StringFixedLength:

                    type = typeof(string);
                    break;

                case DbType.UInt16:

                    type = typeof(ushort);
                    break;

                case DbType.Int16:

                    type = typeof(short);
                    break;

                // SByte maps to the unsigned byte type here; ConvertType maps byte to Byte.
                case DbType.SByte:

                    type = typeof(byte);
                    break;

                case DbType.Object:

                    type = typeof(object);
                    break;

                case DbType.AnsiString:

                    type = typeof(string);
                    break;

                case DbType.AnsiStringFixedLength:

                    type = typeof(string);
                    break;

                case DbType.VarNumeric:

                    type = typeof(decimal);
                    break;

                // Currency maps to double rather than decimal, so a Currency column mapped back
                // through ConvertType becomes DbType.Double.
                case DbType.Currency:

                    type = typeof(double);
                    break;

                case DbType.Binary:

                    type = typeof(byte[]);
                    break;

                case DbType.Decimal:

                    type = typeof(decimal);
                    break;

                case DbType.Double:

                    type = typeof(double);
                    break;

                case DbType.Guid:

                    type = typeof(System.Guid);
                    break;

                case DbType.Boolean:

                    type = typeof(bool);
                    break;

            }
            return type;
        }

        /// <summary>
        /// Maps a CLR column type to the DbType for an OLE DB parameter by testing for exact type
        /// equality in turn.
        /// </summary>
        private static DbType ConvertType(System.Type dbType)
        {
            if (dbType == typeof(string))
            {
                return DbType.String;
            }
            if (dbType == typeof(ulong))
            {
                return DbType.UInt64;
            }
            if (dbType == typeof(long))
            {
                return DbType.Int64;
            }
            if (dbType == typeof(int))
            {
                return DbType.Int32;
            }
            if (dbType == typeof(uint))
            {
                return DbType.UInt32;
            }
            if (dbType == typeof(float))
            {
                return DbType.Single;
            }
            if (dbType == typeof(System.DateTime))
            {
                return DbType.DateTime;
            }

            if (dbType == typeof(ushort))
            {
                return DbType.UInt16;
            }
            if (dbType == typeof(short))
            {
                return DbType.Int16;
            }
            if (dbType == typeof(byte))
            {
                return DbType.Byte;
            }
            if (dbType == typeof(object))
            {
                return DbType.Object;
            }
            if (dbType == typeof(decimal))
            {
                return DbType.Decimal;
            }
            if (dbType == typeof(double))
            {
                return DbType.Double;
            }
            if (dbType == typeof(byte[]))
            {
                return DbType.Binary;
            }
            if (dbType == typeof(Guid))
            {
                return DbType.Guid;
            }
            if (dbType == typeof(bool))
            {
                return DbType.Boolean;
            }
            // Fallback for types not listed above, such as sbyte or char: such a column gets an
            // Int32 parameter.
            return DbType.Int32;
        }
 #endregion

        #region Public Methods

        /// <summary>
        /// Fills the caller's table from a CSV file through the ODBC text driver, treating the
        /// file's folder as the database and its file name as the table. The same instance is
        /// filled and returned.
        /// </summary>
        public static DataTable ReadTableFromCsvFile(string absolutePathAndFileName, DataTable dataTable, string separator)
        {
            // A missing file is reported here, before any ODBC connection is built.
            if (!File.Exists(absolutePathAndFileName))
            {
                throw new System.IO.FileNotFoundException();
            }

            // Create new text file recordset
            FileInfo fi = new FileInfo(absolutePathAndFileName);
            // The doubled braces in the format string produce literal braces around the driver
            // name. Dbq points the driver at the directory that contains the file.
            string connstring = string.Format("Driver={{Microsoft Text Driver (*.txt; *.csv)}};Dbq={0};", fi.DirectoryName);
            OdbcConnection conn = new OdbcConnection(connstring);
            // The file name, wrapped in square brackets, serves as the table name in the query.
            OdbcDataAdapter da = new OdbcDataAdapter(string.Format("select * from [{0}]", fi.Name), conn);

            // Fill dataset
            da.Fill(dataTable);

            return dataTable;
        }

        /// <summary>
        /// Writes the table as separator-joined lines. When append is false it creates or
        /// overwrites the file and starts with a header line; when append is true it adds rows
        /// after the existing content and writes no header, so the rows must follow the column
        /// order of the existing file.
        /// </summary>
        public static void WriteTableToCsvFile(string absolutePathAndFileName, DataTable TheDataTable, string separator, bool append)
        {
            string quot = "\"";
             
            bool write_header = !append;
            StreamWriter strwr = new StreamWriter(absolutePathAndFileName, append);

            int ncolumns = TheDataTable.Columns.Count;

            if (write_header)
            {
                for (int j = 0; j < ncolumns; j++)
                {
                    // Header fields are each column's string form, with separators between them
                    // but none after the last column.
                    strwr.Write(TheDataTable.Columns[j]);

                    if (j < ncolumns - 1)
                    {
                        strwr.Write(separator);
                    }
                }
                strwr.Write(strwr.NewLine);
            }

            foreach (DataRow dr in TheDataTable.Rows)
            {
                for (int j = 0; j < ncolumns; j++)
                {
                    // A DBNull value writes nothing, leaving an empty field between separators;
                    // every other value is quoted.
                    if (!Convert.IsDBNull(dr[j]))
                    {
                        // ToString without a format provider uses the current culture, so numbers
                        // and dates follow the thread's culture settings.
                        string stringValue = dr[j].ToString();
                        // Embedded double quotes are escaped with a backslash rather than doubled,
                        // so the value He said "hi" is written as "He said \"hi\"".
                        stringValue = stringValue.Replace("\"", "\\\"");
                        strwr.Write(quot + stringValue + quot);
                    }

                    if (j < ncolumns-1)
                    {
                        strwr.Write(separator);
                    }
                }
            strwr.Write(strwr.NewLine);                
            }
            strwr.Close();

        }

        /// <summary>
        /// Merges one incoming row into the table read from the file, matching on the ID column,
        /// which must hold an int in both tables for the casts to work. startIndex is a search hint
        /// carried between calls. The scan starts at the hint, unless the row there already has a
        /// larger ID, in which case it restarts at 0. A match has its values replaced and the hint
        /// is advanced by one. If the scan finds no match, a copy of the row is appended and its
        /// index is returned. Example: for file IDs 1, 2, 3 and hint 0, ID 2 is found and 1 is
        /// returned, while ID 5 is appended and 3 is returned.
        /// </summary>
        private static int UpdateRow(DataTable csvTable, int startIndex, DataRow updRow)
        {
            int updId = (int) updRow["ID"];

            if (csvTable.Rows.Count > startIndex)
            {
                DataRow row = csvTable.Rows[startIndex];
                if ((int) row["ID"] > updId)
                    startIndex = 0;
            }

            for (int i = startIndex; i < csvTable.Rows.Count; i++)
            {
                DataRow row = csvTable.Rows[i];
                if ((int)row["ID"] == updId)
                {
                    // Assigning ItemArray overwrites every column value of the existing row, ID
                    // included, and the row keeps its position in the file.
                    row.ItemArray = updRow.ItemArray;
                    return startIndex+1;
                }
            }

            startIndex = csvTable.Rows.Count;
            // NewRow uses the file table's schema, which is a clone of the incoming table's, so
            // the copied ItemArray fits column for column.
            DataRow newRow = csvTable.NewRow();
            newRow.ItemArray = updRow.ItemArray;
            csvTable.Rows.Add(newRow);
            return startIndex;
        }

        #endregion

        /// <summary>
        /// Treats the connection's DataSource as a folder and checks for a file named exactly
        /// tableName in it. No extension is added, so tableName must include any extension.
        /// </summary>
        public static bool Exists(FactoryInterface factInt, string tableName)
        {
            string fullTableName = factInt.Connection.DataSource + "\\" + tableName;
            bool exists = File.Exists(fullTableName);
            return exists;
        }

        /// <summary>
        /// Rows are added after any existing content with no header line; if the file does not
        /// exist yet, the new file has no header at all.
        /// </summary>
        private static void AppendTable(string absolutePathAndFileName, DataTable dataTable, string separator)
        {
             WriteTableToCsvFile(absolutePathAndFileName, dataTable, separator, true);
        }

        /// <summary>
        /// Clone copies only the schema, so the file's rows are read into a table shaped like the
        /// incoming one. If no file exists, the incoming table is written as it is, header
        /// included, and no merge takes place.
        /// </summary>
        private static void UpdateTable(string absolutePathAndFileName, DataTable dataTable, string separator)
        {
            DataTable csvTable = dataTable.Clone();
            if (File.Exists(absolutePathAndFileName))
            {
                 csvTable = ReadTableFromCsvFile(absolutePathAndFileName, csvTable, separator);
             }
            else
            {
                WriteTableToCsvFile(absolutePathAndFileName, dataTable, separator, false);
                 return;
            }

            // The hint starts at 0 and is passed through every UpdateRow call. Incoming rows in
            // ascending ID order keep each scan short; a smaller ID makes UpdateRow restart from
            // the first row.
            int startIndex = 0;
            foreach (DataRow updRow in dataTable.Rows)
            {
                startIndex = UpdateRow(csvTable, startIndex, updRow);
            }
            // The merged table replaces the whole file, header included. Rows already in the file
            // that do not appear in the input are kept.
            WriteTableToCsvFile(absolutePathAndFileName, csvTable, separator, false);
        }

        /// <summary>
        /// Builds the same backslash-joined path that Exists and the public update and append
        /// methods use.
        /// </summary>
        public static string GetFullFileName(FactoryInterface factInt, string tableName)
        {
            string fullTableName = factInt.Connection.DataSource + "\\" + tableName;
            return fullTableName;
        }

        /// <summary>
        /// Exceptions from building the path, reading or writing reach the caller unchanged,
        /// because the catch only rethrows.
        /// </summary>
        public static void UpdateTable(FactoryInterface factInt, string tableName, DataTable dataTable)
        {
            try
            {
                string fullTableName = factInt.Connection.DataSource + "\\" + tableName;
                // Both public write methods pass a semicolon as the separator.
                UpdateTable (fullTableName, dataTable, ";");
            }
            catch
            {
                throw;
            }
        }

        public static void AppendTable(FactoryInterface factInt, string tableName, DataTable dataTable)
        {
            try
            {
                string fullTableName = factInt.Connection.DataSource + "\\" + tableName;
                AppendTable(fullTableName, dataTable, ";");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Builds an OLE DB UPDATE with positional ? placeholders, so the parameters must be added
        /// in the order their placeholders appear. The SET list and parameters p1 to p(n-1) cover
        /// columns 0 to n-2. The last parameter, pn, binds column 0 for the WHERE (ID = ?) test, so
        /// column 0 is expected to be the ID. Example: columns ID, Name, Value give UPDATE T SET ID
        /// = ?, Name = ? WHERE (ID = ?) with p1 = ID, p2 = Name, p3 = ID.
        /// </summary>
        public static DbCommand CreateUpdateCommand(string tableName, DataTable datatable)
        {

            OleDbCommand cmd = new OleDbCommand();

            string cmdText = "UPDATE " + tableName + " SET ";

            for (int i = 0; i < datatable.Columns.Count - 1; i++)
            {
                if (i > 0)
                    cmdText += ", ";
                if (i < datatable.Columns.Count - 1)
                    cmdText += datatable.Columns[i].ColumnName + " = ?";
                OleDbParameter parameter = new OleDbParameter();
                parameter.ParameterName = "p" + (i + 1).ToString();
                parameter.DbType = ConvertType(datatable.Columns[i].DataType);
                parameter.IsNullable = datatable.Columns[i].AllowDBNull;
                // SourceColumn lets a data adapter fill each parameter from the matching column of
                // the row being updated.
                parameter.SourceColumn = datatable.Columns[i].ColumnName;
                cmd.Parameters.Add(parameter);
            }
            OleDbParameter idParam = new OleDbParameter();
            idParam.ParameterName = "p" + datatable.Columns.Count.ToString();
            idParam.DbType = ConvertType(datatable.Columns[0].DataType);
            idParam.IsNullable = datatable.Columns[0].AllowDBNull;
            idParam.SourceColumn = datatable.Columns[0].ColumnName;
            cmd.Parameters.Add(idParam);
            cmdText += " WHERE (ID = ?)";
            cmd.CommandText = cmdText;
            return cmd;
        }
    }
}
