using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace RennoMex.Analyzer
{
	/// <summary>
	/// Typed DataSet of the analyzer: the meter tree (ValueTree), the logged values read for it
	/// (LoggerValues), their minimum and maximum per description (MinValues, MaxValues) and the
	/// values side by side per time step (ValuesParallel, ValuesMinMax).
	/// </summary>
	public class MeasGroupSet : DataSet
	{
		/// <summary>
		/// Number of numbered value columns in ValuesParallel and ValuesMinMax: as many as the
		/// widest report layout (Columns19Report) shows.
		/// </summary>
		public const int NumValueColumns = 19;

		private ValueTreeDataTable valuetree = new ValueTreeDataTable();
		private LoggerValuesDataTable loggervalues = new LoggerValuesDataTable();
		private MinValuesDataTable minvalues = new MinValuesDataTable();
		private MaxValuesDataTable maxvalues = new MaxValuesDataTable();
		private ValuesParallelDataTable valuesparallel = new ValuesParallelDataTable();
		private ValuesMinMaxDataTable valuesminmax = new ValuesMinMaxDataTable();

		public MeasGroupSet()
		{
			DataSetName = "MeasGroupSet";
			Tables.Add(valuetree);
			Tables.Add(loggervalues);
			Tables.Add(minvalues);
			Tables.Add(maxvalues);
			Tables.Add(valuesparallel);
			Tables.Add(valuesminmax);
		}

		public ValueTreeDataTable ValueTree { get { return valuetree; } }
		public LoggerValuesDataTable LoggerValues { get { return loggervalues; } }
		public MinValuesDataTable MinValues { get { return minvalues; } }
		public MaxValuesDataTable MaxValues { get { return maxvalues; } }
		public ValuesParallelDataTable ValuesParallel { get { return valuesparallel; } }
		public ValuesMinMaxDataTable ValuesMinMax { get { return valuesminmax; } }

		/// <summary>
		/// Base of the typed tables: NewRow gives a TRow and the table enumerates its rows as TRow.
		/// A clone is a new table of the same type.
		/// </summary>
		public abstract class TypedTable<TRow> : DataTable, IEnumerable<TRow> where TRow : DataRow
		{
			protected TypedTable(string tableName) : base(tableName)
			{
			}

			protected override Type GetRowType()
			{
				return typeof(TRow);
			}

			protected override DataTable CreateInstance()
			{
				return (DataTable)Activator.CreateInstance(GetType());
			}

			public IEnumerator<TRow> GetEnumerator()
			{
				foreach (TRow row in Rows)
				{
					yield return row;
				}
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
		}

		/// <summary>
		/// One row per node of the meter tree; ParentID links a row to its parent's ID (0 under the
		/// root), ParamType holds the ParameterGroupEnum and DeviceID the DeviceTypeEnum value.
		/// </summary>
		public class ValueTreeDataTable : TypedTable<ValueTreeRow>
		{
			public ValueTreeDataTable() : base("ValueTree")
			{
				Columns.Add("ID", typeof(int));
				Columns.Add("ParentID", typeof(int));
				Columns.Add("DeviceID", typeof(int));
				Columns.Add("UniqueID", typeof(int));
				Columns.Add("ParamType", typeof(int));
				Columns.Add("MeasType", typeof(int));
				Columns.Add("Description", typeof(string));
				Columns.Add("DeviceDescription", typeof(string));
				Columns.Add("Report", typeof(bool));
				Columns.Add("ConfigIndex", typeof(int));
				Columns.Add("ConfigStart", typeof(DateTime));
				Columns.Add("ConfigEnd", typeof(DateTime));
				Columns.Add("LoggerInterval", typeof(double));
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new ValueTreeRow(builder);
			}
		}

		public class ValueTreeRow : DataRow
		{
			internal ValueTreeRow(DataRowBuilder builder) : base(builder)
			{
			}

			public int ID { get { return (int)this["ID"]; } set { this["ID"] = value; } }
			public int ParentID { get { return (int)this["ParentID"]; } set { this["ParentID"] = value; } }
			public int DeviceID { get { return (int)this["DeviceID"]; } set { this["DeviceID"] = value; } }
			public int UniqueID { get { return (int)this["UniqueID"]; } set { this["UniqueID"] = value; } }
			public int ParamType { get { return (int)this["ParamType"]; } set { this["ParamType"] = value; } }
			public int MeasType { get { return (int)this["MeasType"]; } set { this["MeasType"] = value; } }
			public string Description { get { return (string)this["Description"]; } set { this["Description"] = value; } }
			public string DeviceDescription { get { return (string)this["DeviceDescription"]; } set { this["DeviceDescription"] = value; } }
			public bool Report { get { return (bool)this["Report"]; } set { this["Report"] = value; } }
			public int ConfigIndex { get { return (int)this["ConfigIndex"]; } set { this["ConfigIndex"] = value; } }
			public DateTime ConfigStart { get { return (DateTime)this["ConfigStart"]; } set { this["ConfigStart"] = value; } }
			public DateTime ConfigEnd { get { return (DateTime)this["ConfigEnd"]; } set { this["ConfigEnd"] = value; } }
			/// <summary>
			/// Logger interval in seconds.
			/// </summary>
			public double LoggerInterval { get { return (double)this["LoggerInterval"]; } set { this["LoggerInterval"] = value; } }

			public bool IsLoggerIntervalNull()
			{
				return IsNull("LoggerInterval");
			}
		}

		/// <summary>
		/// The logged values of all nodes, one run of rows per description. The column order is
		/// fixed: the readers copy rows by position and MeasNode reads by index (IndexDescription
		/// … IndexUnit).
		/// </summary>
		public class LoggerValuesDataTable : TypedTable<LoggerValuesRow>
		{
			public LoggerValuesDataTable() : base("LoggerValues")
			{
				Columns.Add("Description", typeof(string));
				Columns.Add("UTC", typeof(DateTime));
				Columns.Add("Microsec", typeof(int));
				Columns.Add("Value", typeof(double));
				Columns.Add("Event", typeof(short));
				Columns.Add("UTC0", typeof(DateTime));
				Columns.Add("Unit", typeof(string));
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new LoggerValuesRow(builder);
			}
		}

		public class LoggerValuesRow : DataRow
		{
			internal LoggerValuesRow(DataRowBuilder builder) : base(builder)
			{
			}

			public string Description { get { return (string)this["Description"]; } set { this["Description"] = value; } }
			public DateTime UTC { get { return (DateTime)this["UTC"]; } set { this["UTC"] = value; } }
			public double Value { get { return (double)this["Value"]; } set { this["Value"] = value; } }
			public short Event { get { return (short)this["Event"]; } set { this["Event"] = value; } }
			public DateTime UTC0 { get { return (DateTime)this["UTC0"]; } set { this["UTC0"] = value; } }
			public string Unit { get { return (string)this["Unit"]; } set { this["Unit"] = value; } }
		}

		/// <summary>
		/// Minimum (MinValues) or maximum (MaxValues) of one description, with the time and the
		/// LoggerValues row where it was found.
		/// </summary>
		public abstract class ExtremeValuesDataTable<TRow> : TypedTable<TRow> where TRow : DataRow
		{
			protected ExtremeValuesDataTable(string tableName) : base(tableName)
			{
				Columns.Add("Description", typeof(string));
				Columns.Add("UTC", typeof(DateTime));
				Columns.Add("Value", typeof(double));
				Columns.Add("Unit", typeof(string));
				Columns.Add("RowIndex", typeof(int));
			}
		}

		public class ExtremeValuesRow : DataRow
		{
			internal ExtremeValuesRow(DataRowBuilder builder) : base(builder)
			{
			}

			public string Description { get { return (string)this["Description"]; } set { this["Description"] = value; } }
			public DateTime UTC { get { return (DateTime)this["UTC"]; } set { this["UTC"] = value; } }
			public double Value { get { return (double)this["Value"]; } set { this["Value"] = value; } }
			public string Unit { get { return (string)this["Unit"]; } set { this["Unit"] = value; } }
			public int RowIndex { get { return (int)this["RowIndex"]; } set { this["RowIndex"] = value; } }
		}

		public class MinValuesDataTable : ExtremeValuesDataTable<MinValuesRow>
		{
			public MinValuesDataTable() : base("MinValues")
			{
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new MinValuesRow(builder);
			}
		}

		public class MinValuesRow : ExtremeValuesRow
		{
			internal MinValuesRow(DataRowBuilder builder) : base(builder)
			{
			}
		}

		public class MaxValuesDataTable : ExtremeValuesDataTable<MaxValuesRow>
		{
			public MaxValuesDataTable() : base("MaxValues")
			{
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new MaxValuesRow(builder);
			}
		}

		public class MaxValuesRow : ExtremeValuesRow
		{
			internal MaxValuesRow(DataRowBuilder builder) : base(builder)
			{
			}
		}

		/// <summary>
		/// One row per time step with Value1/Unit1 … ValueN/UnitN, N being the node's column in
		/// MeasNode.GetColumnNames.
		/// </summary>
		public class ValuesParallelDataTable : TypedTable<ValuesParallelRow>
		{
			public ValuesParallelDataTable() : base("ValuesParallel")
			{
				Columns.Add("UTC", typeof(DateTime));
				for (int i = 1; i <= NumValueColumns; i++)
				{
					Columns.Add("Value" + i.ToString(), typeof(double));
					Columns.Add("Unit" + i.ToString(), typeof(string));
				}
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new ValuesParallelRow(builder);
			}
		}

		public class ValuesParallelRow : DataRow
		{
			internal ValuesParallelRow(DataRowBuilder builder) : base(builder)
			{
			}

			public DateTime UTC { get { return (DateTime)this["UTC"]; } set { this["UTC"] = value; } }
		}

		/// <summary>
		/// One row per time step with MaxN, MinN, UnitN, UtcMaxN and UtcMinN for the N-th min/max
		/// node.
		/// </summary>
		public class ValuesMinMaxDataTable : TypedTable<ValuesMinMaxRow>
		{
			public ValuesMinMaxDataTable() : base("ValuesMinMax")
			{
				Columns.Add("UTC", typeof(DateTime));
				for (int i = 1; i <= NumValueColumns; i++)
				{
					Columns.Add("Max" + i.ToString(), typeof(double));
					Columns.Add("Min" + i.ToString(), typeof(double));
					Columns.Add("Unit" + i.ToString(), typeof(string));
					Columns.Add("UtcMax" + i.ToString(), typeof(DateTime));
					Columns.Add("UtcMin" + i.ToString(), typeof(DateTime));
				}
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new ValuesMinMaxRow(builder);
			}
		}

		public class ValuesMinMaxRow : DataRow
		{
			internal ValuesMinMaxRow(DataRowBuilder builder) : base(builder)
			{
			}

			public DateTime UTC { get { return (DateTime)this["UTC"]; } set { this["UTC"] = value; } }
		}
	}
}
