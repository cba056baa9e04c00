/*
 * Builds a tree of measurement nodes from ValueTree dataset rows and reads their values out of a
 * shared logger DataTable. A node whose DeviceType is NONE is a group: its value is the sum of its
 * children, or, when it is the lone group child of a device node, the parent's value minus its
 * siblings. CreateMeterRoot builds the tree, and UpdateMinMaxTypes and UpdateParentConfigRange
 * push subtypes and configuration ranges through it. GetTableInformation then gives every node a
 * StartIndexInTable/NumValues window of rows, matched by the description column. For playback,
 * ResetAllUtcIndex sets each node's cursor, and the GetNext* methods move it forward through
 * GetNextUtcIndex; MINMAX nodes read their Min series through a MinMaxChild twin.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RennoMex.CommonLib;
using System.Data;
using RennoMex.Device;
using RennoMex.Data;

namespace RennoMex.Analyzer
{
	/// <summary>
	/// A node is one entry of the value tree: a group, a device series, or the hidden Min twin of a
	/// MINMAX series. Tree walks follow ChildNodes, so child order decides the order of walks,
	/// columns and sibling moves.
	/// </summary>
	public class MeasNode
	{
        /// <summary>
        /// Filter for GetNumberOfColumns and GetColumnNames: VALUES drops EVENTS and MEAS nodes,
        /// EVENTS keeps only those two subtypes, and ALL keeps both.
        /// </summary>
        public enum ContentType {VALUES = 0, EVENTS, ALL };

		/// <summary>
		/// Column positions in the logger DataTable rows. Description (0) groups consecutive rows
		/// into one series, UTC (1) is read as DateTime, value (3) as double and unit (6) as
		/// string. GetDeltaTimeSpan reads column 5 as a DateTime for MINMAX nodes.
		/// </summary>
		public const int IndexDescription = 0;
		public const int IndexUtc=1;
		public const int IndexMicrosec=2;
		public const int IndexValue=3;
		public const int IndexState=4;
		public const int IndexUtc0=5;
		public const int IndexUnit=6;
		protected DeviceTypeEnum devicetype;
		protected uint uniqueid;
		/// <summary>
		/// Matches the ID of the ValueTree row. Children refer to it through ParentID, the root
		/// uses -1, and GetCurrentTreeNode and UpdateRowInTable look nodes up by it.
		/// </summary>
		protected int rowid;
		/// <summary>
		/// Holds both the subtype (SubType) and the measured-quantity code (MeasType). Replacing
		/// this object changes both properties at once.
		/// </summary>
		protected MeasValueInfo measvaluetype = new MeasValueInfo();
		/// <summary>
		/// Filled from the unit column by GetTableInformation, or, for nodes with MeasType 0, by
		/// GetCommonUnit from the children's units.
		/// </summary>
		private string unit = string.Empty;
		/// <summary>
		/// Alignment time for SynchronizeUTC, which moves each child forward until it reaches the
		/// latest child UTC.
		/// </summary>
		protected DateTime utc = TimeZoneClass.DateTime1970;
		protected string description = string.Empty;
		protected string devicedescription = string.Empty;
		private Double scalefactor = 1.0;
		protected bool report = true;
		/// <summary>
		/// Order matters: GetPrev, Insert, MoveToChild and MoveToParent work by list position, and
		/// GetUTC and GetUnit on a group use only the first child.
		/// </summary>
		protected List<MeasNode> childnodes = new List<MeasNode>();
		protected MeasNode parentnode = null;
		/// <summary>
		/// Window of this node's rows in the logger table, set by GetTableInformation. NumValues 0
		/// marks a series that was not found.
		/// </summary>
		public int StartIndexInTable;
		public int NumValues;
		/// <summary>
		/// Playback cursor into the logger table. It starts at StartIndexInTable after a reset,
		/// only moves forward, and is -1 once the window is used up or no row applies.
		/// </summary>
		private int currentutcindex;
		/// <summary>
		/// Twin node that carries the Min series of a MINMAX node. It is created by
		/// CopyParametersToMinMax and is never placed in ChildNodes.
		/// </summary>
		private MeasNode minmaxchild = null;
		/// <summary>
		/// Set by CheckValidity from the database. A false value makes IsValid fail and paints the
		/// tree node red.
		/// </summary>
		private bool available = true;
		private DateTime configstart = new DateTime(0);
		private DateTime configend = new DateTime(3000,1,1);
		/// <summary>
		/// Time window in which the node's values count: every GetNext* method returns no valid
		/// value for times outside Start..End.
		/// </summary>
		private ConfigRange utcconfigrange = new ConfigRange();
		/// <summary>
		/// Zero means no interval is known. GetMinimumLoggerInterval skips zero child intervals.
		/// </summary>
		private TimeSpan loggerinterval = new TimeSpan(0);

		public MeasValueInfo MeasValueType
		{
			get
			{
				return measvaluetype;
			}
			set
			{
				measvaluetype = value;
			}
		}

		/// <summary>
		/// Reads and writes the quantity code inside measvaluetype, so assigning MeasValueType
		/// afterwards replaces what this returns.
		/// </summary>
		public uint MeasType
		{
			get
			{
				return measvaluetype.MeasuredQuantityType.MeasuredQuantityCode;
			}
			set
			{
				measvaluetype.MeasuredQuantityType.MeasuredQuantityCode = value;
			}
		}

		public DeviceTypeEnum DeviceType
		{
			get
			{
				return devicetype;
			}
			set
			{
				devicetype = value;
			}
		}

		public uint UniqueId
		{
			get
			{
				return uniqueid;
			}
			set
			{
				uniqueid = value;
			}
		}

		/// <summary>
		/// The setter does not change the existing info object. It swaps in a new one from
		/// NewMeasValueType that keeps the current MeasuredQuantityType. By contrast,
		/// GetTableInformation sets MeasValueType.SubType directly.
		/// </summary>
		public ParameterGroupEnum SubType
		{
			get
			{
				return measvaluetype.SubType;
			}
			set
			{
				MeasuredQuantityType quantityType = measvaluetype.MeasuredQuantityType;
				measvaluetype = MeasValueInfo.NewMeasValueType(value, quantityType);
			}
		}

		public string Unit
		{
			get
			{
				return unit;
			}
		}

		public int RowID
		{
			get
			{
				return rowid;
			}
			set
			{
				rowid = value;
			}
		}

		public DateTime UTC
		{
			get
			{
				return utc;
			}
			set
			{
				utc = value;
			}
		}

		public string Description
		{
			get
			{
				return description;
			}
			set
			{
				description = value;
			}
		}

		/// <summary>
		/// The Min-twin test must come first, because the twin also has subtype MINMAX and would
		/// otherwise get " Max". For "Power" the owner gives "Power Max" and its twin gives "Power
		/// Min", the keys GetTableInformation looks up.
		/// </summary>
		public string FullDescription
		{
			get
			{
				// CopyParametersToMinMax sets the twin's parentnode to its owner, which is what
				// makes this comparison identify the twin.
				if (ParentNode != null && this == ParentNode.MinMaxChild)
				{
					return Description + " Min";
				}
				if (SubType == ParameterGroupEnum.MINMAX)
				{
					return Description + " Max";
				}
				return Description;
			}
		}

		public string DeviceDescription
		{
			get
			{
				return devicedescription;
			}
			set
			{
				devicedescription = value;
			}
		}

		public Double ScaleFactor
		{
			get
			{
				return scalefactor;
			}
			set
			{
				scalefactor = value;
			}
		}

		public bool Report
		{
			get
			{
				return report;
			}
			set
			{
				report = value;
			}
		}

		/// <summary>
		/// Largest RowID in this subtree, never below 0, so a lone root with RowID -1 gives 0.
		/// </summary>
		public int MaxID
		{
			get
			{
				return GetMaxID();
			}
		}

		public MeasNode ParentNode
		{
			get
			{
				return parentnode;
			}
			set
			{
				parentnode = value;
			}
		}

		public MeasNode Root
		{
			get
			{
				return GetRoot();
			}
		}

		/// <summary>
		/// Previous sibling; for a first child it is the parent, and for a root it is null.
		/// </summary>
		public MeasNode PrevNode
		{
			get
			{
				return GetPrev();
			}
		}

		public List<MeasNode> ChildNodes
		{
			get
			{
				return childnodes;
			}
			set
			{
				childnodes = value;
			}
		}

		public int CurrentUtcIndex
		{
			get
			{
				return currentutcindex;
			}
		}

		public MeasNode MinMaxChild
		{
			get
			{
				return minmaxchild;
			}
			set
			{
				minmaxchild = value;
			}
		}

		public bool Available
		{
			get
			{
				return available;
			}
			set
			{
				available = value;
			}
		}

		public ConfigRange UtcConfigRange
		{
			get
			{
				return utcconfigrange;
			}
			set
			{
				utcconfigrange = value;
			}
		}

		public TimeSpan LoggerInterval
		{
			get
			{
				return loggerinterval;
			}
			set
			{
				loggerinterval = value;
			}
		}

		/// <summary>
		/// Goes through the SubType setter, so even a new node gets its measvaluetype from
		/// NewMeasValueType.
		/// </summary>
		public MeasNode(ParameterGroupEnum ParameterType)
		{
			SubType = ParameterType;
		}

		/// <summary>
		/// Get information from dataset row
		/// </summary>
		/// <param name="Row"></param>
		/// <returns></returns>
		private static MeasNode newRowNode(MeasGroupSet.ValueTreeRow Row)
		{
			// Builds a single node from one ValueTree row, without children or parent.
			MeasNode rowNode;
            ParameterGroupEnum paramType = (ParameterGroupEnum)Row.ParamType;
			rowNode = new MeasNode(paramType);
			rowNode.RowID = Row.ID;
            rowNode.DeviceType = (DeviceTypeEnum)Row.DeviceID;
			rowNode.UniqueId = (uint)Row.UniqueID;
			rowNode.Description = Row.Description;
            rowNode.MeasType = (uint)Row.MeasType;
            // Replaces the info created by the constructor with one built from device and quantity
            // code. That is why the subtype is applied again two lines below.
            rowNode.MeasValueType = new MeasValueInfo(rowNode.DeviceType, rowNode.MeasType);
			rowNode.Report = Row.Report;
			rowNode.SubType = paramType;
			rowNode.measvaluetype.MeasuredQuantityType.MeasuredQuantityCode = (uint)Row.MeasType;
            // The unit is derived from the quantity code. GetTableInformation later stores the
            // table unit in the separate unit field.
            rowNode.measvaluetype.Unit = rowNode.measvaluetype.MeasuredQuantityType.GetMeasUnit();
			rowNode.DeviceDescription = Row.DeviceDescription;
            rowNode.UtcConfigRange = new ConfigRange(Row.ConfigIndex, Row.ConfigStart, Row.ConfigEnd);
			if (!Row.IsLoggerIntervalNull())
			{
				// The column holds seconds (UpdateRow writes TotalSeconds); 10,000,000 ticks make
				// one second, so 900 gives 9,000,000,000 ticks = 15 minutes. The cast drops
				// fractions of a tick.
				long longinterval = (long)(10000000*Row.LoggerInterval);
				rowNode.LoggerInterval = new TimeSpan(longinterval);
			}
			return rowNode;
		}

		/// <summary>
		/// Create nodes recursively
		/// </summary>
		/// <param name="ParentNode"></param>
		/// <param name="ParentRow"></param>
		/// <param name="GroupTable"></param>
		/// <param name="MeasType"></param>
		private static void CreateNodes(MeasNode ParentNode, 
			MeasGroupSet.ValueTreeRow ParentRow, MeasGroupSet.ValueTreeDataTable GroupTable, Type MeasType)
		{
			// Builds the tree depth first. For each parent it scans the whole table for rows whose
			// ParentID equals the parent row's ID, so children keep table order.
			MeasNode newNode;
			foreach (MeasGroupSet.ValueTreeRow groupRow in GroupTable)
			{
				// The parent link is set before the recursion, so deeper nodes can already walk up
				// to their parent.
				if (groupRow.ParentID == ParentRow.ID)
				{
					newNode = newRowNode(groupRow);
					newNode.ParentNode = ParentNode;
					ParentNode.ChildNodes.Add(newNode);
					CreateNodes(newNode, groupRow, GroupTable, MeasType);
				}
			}
		}

        /// <summary>
        /// True if this node's subtype is MINMAX, DEVICE, MEAN1 or METERS, or if any node below it
        /// has one of those subtypes.
        /// </summary>
        public bool HasInterval()
        {
            switch (measvaluetype.SubType)
            {
                case ParameterGroupEnum.MINMAX:
                case ParameterGroupEnum.DEVICE:
                case ParameterGroupEnum.MEAN1:
                case ParameterGroupEnum.METERS:
                    return true;
            }
            // Only reached when this node's own subtype is not in the list, so the search stops at
            // the first matching descendant.
            foreach (MeasNode node in childnodes)
            {
                if (node.HasInterval())
                {
                    return true;
                }
            }
            return false;
        }

		/// <summary>
		/// Bit 1 of state records a MINMAX child, or a MINMAX context passed in as found. Bit 2
		/// records any other non-NONE subtype or a child subtree that fails. Only state exactly 1
		/// counts as MINMAX-only.
		/// </summary>
		public bool IsMinMaxOnly(bool found)
		{
			int state = 0;

			if (found)
			{
				state |= 1;
			}
			foreach (MeasNode node in childnodes)
			{
				if (node.SubType == ParameterGroupEnum.MINMAX)
				{
					state |= 1;
				}
				else if (node.SubType != ParameterGroupEnum.NONE)
				{
					state |= 2;
				}
				// The flag passed down reflects only the siblings examined so far. A NONE leaf
				// seen before any MINMAX sibling returns false and sets bit 2, so child order can
				// change the result.
				if (!node.IsMinMaxOnly(state == 1))
				{
					state |= 2;
				}
			}
			// Example: children MINMAX then NONE leaf gives state 1 (true); adding a MEAN1 child
			// sets bit 2 and gives 3 (false).
			return state == 1;
		}

		/// <summary>
		/// Reports a MINMAX series mixed with other non-NONE series: either across the parentGroup
		/// boundary, anywhere deeper, or side by side among this node's direct children.
		/// </summary>
		public bool HasMinMaxMeanMixed(ParameterGroupEnum parentGroup)
		{
			if (SubType == ParameterGroupEnum.MINMAX)
			{
				switch (parentGroup)
				{
					case ParameterGroupEnum.NONE:
					case ParameterGroupEnum.MINMAX:
						break;
					default:
						return true;
				}
			}
			else if (SubType != ParameterGroupEnum.NONE &&
				parentGroup == ParameterGroupEnum.MINMAX)
			{
				return true;
			}

			int state = 0;
			foreach (MeasNode node in childnodes)
			{
				if (node.SubType == ParameterGroupEnum.MINMAX)
				{
					state |= 1;
				}
				else if (node.SubType != ParameterGroupEnum.NONE)
				{
					state |= 2;
				}
				// Each child is passed its own subtype as parentGroup, so the boundary checks
				// above only take effect for the outer call. Deeper mixes are caught through
				// state.
				if (node.HasMinMaxMeanMixed(node.SubType))
				{
					return true;
				}
			}
			// State 3 means the direct children hold both a MINMAX child and another non-NONE
			// child.
			return state == 3;
		}

		/// <summary>
		/// Clone note
		/// </summary>
		/// <returns></returns>
		public MeasNode Clone()
		{
			// Copies identity and configuration only. Description, RowID, children, parent, logger
			// interval and MinMaxChild are left at their defaults.
			MeasNode newNode;

			newNode = new MeasNode(SubType);
			newNode.DeviceDescription = DeviceDescription;
			newNode.DeviceType = DeviceType;
			newNode.UniqueId = UniqueId;
			newNode.MeasType = MeasType;
			// Assigned after MeasType, so the clone ends up holding the source's MeasValueType,
			// whatever MeasType wrote just before.
			newNode.MeasValueType = MeasValueType;
			newNode.Report = Report;
			newNode.UtcConfigRange = UtcConfigRange;
			return newNode;
		}

		/// <summary>
		/// Check whole node structure for availability
		/// </summary>
		/// <param name="Root"></param>
		/// <returns></returns>
		public static bool IsValid(MeasNode Root)
		{
			// False as soon as any node below Root has available false; Root's own flag is not
			// checked.
			bool result = true;
			foreach (MeasNode node in Root.GetNextNode())
			{
				if (node != Root)
				{
					if (!node.available)
					{
						result = false;
						break;
					}
					if (!IsValid(node))
					{
						result = false;
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Check availability
		/// </summary>
		/// <param name="Root"></param>
		/// <param name="database"></param>
		public static void CheckValidity(MeasNode Root, DataBase database)
		{
			// GetNextNode yields children before their parent, so by the time a group node is
			// handled its children's LoggerInterval values are already set for GetMinInterval.
			TableInfo ti;

			foreach(MeasNode node in Root.GetNextNode())
			{
				if (node != Root)
				{
					// Group nodes are not looked up in the database; their interval comes from
					// their subtree.
					if (node.DeviceType == DeviceTypeEnum.NONE)
					{
						node.LoggerInterval = GetMinInterval(node);
					}
					else
					{
						ti = new TableInfo();
						ti.DeviceType = node.DeviceType;
						ti.ParameterType = DatenTypeEnum.LOG;
						ti.DeviceSpecific = node.measvaluetype.SubType;
						ti.Identification = node.UniqueId;
						ti.Name = "LoggerData";
						// The availability result, together with the interval read below, uses the
						// node's device, subtype and UniqueId as the table key.
						node.available = MeasDataBase.IsValueAvailable(ti, database);
						if (node.HasInterval() && node.DeviceType != DeviceTypeEnum.NONE)
						{
							node.LoggerInterval =
								MeasDataBase.GetLoggerInterval(ti, database, node.UtcConfigRange.Index);
						}
						CheckValidity(node, database);
					}
				}
			}
		}

		/// <summary>
		/// Get min interval
		/// </summary>
		/// <param name="Root"></param>
		/// <returns></returns>
		public static TimeSpan GetMinInterval(MeasNode Root)
		{
			// Leaves contribute their LoggerInterval and inner nodes their own recursive minimum.
			// Example: leaves with 60 s and 900 s give 60 s.
			TimeSpan result = new TimeSpan(0);
			TimeSpan interval = new TimeSpan(0);
			foreach (MeasNode node in Root.GetNextNode())
			{
				if (node != Root)
				{
					interval = GetMinInterval(node);
				}
				if (node.ChildNodes.Count == 0)
				{
					interval = node.LoggerInterval;
				}
				// A zero result is replaced by any interval. If the result is still zero
				// afterwards, it falls back to Root's own LoggerInterval.
				if (result.Ticks == 0 || result > interval)
				{
					result = interval;
				}
				if (result.Ticks == 0)
				{
					result = Root.LoggerInterval;
				}
			}
			return result;
		}

		/// <summary>
		/// get logger intervals for all nodes
		/// </summary>
		/// <param name="Root"></param>
		/// <param name="database"></param>
		public static void GetLoggerIntervals(MeasNode Root, DataBase database)
		{
			// Assigns LoggerInterval for Root's subtree: Root gets its subtree minimum, group
			// nodes copy their parent's current value, and device nodes with an interval subtype
			// read theirs from the database.
			TableInfo ti;

			foreach (MeasNode node in Root.GetNextNode())
			{
				// GetNextNode yields Root last, so its minimum is taken after the device intervals
				// below it have been read.
				if (node == Root)
				{
					node.LoggerInterval = GetMinInterval(node);
				}
				else if (node.DeviceType == DeviceTypeEnum.NONE)
				{
					if (node.ParentNode != null)
					{
						node.LoggerInterval = node.ParentNode.LoggerInterval;
					}
				}
				else
				{
					if (node.HasInterval())
					{
						ti = new TableInfo();
						ti.DeviceType = node.DeviceType;
						ti.ParameterType = DatenTypeEnum.LOG;
						ti.DeviceSpecific = node.measvaluetype.SubType;
						ti.Identification = node.UniqueId;
						ti.Name = "LoggerData";
						node.LoggerInterval = MeasDataBase.GetLoggerInterval(ti, database, node.UtcConfigRange.Index);
					}
					GetLoggerIntervals(node, database);
				}
			}
		}

		/// <summary>
		/// Count number of childs
		/// </summary>
		/// <param name="Root"></param>
		/// <returns></returns>
		public static int GetCount(MeasNode Root)
		{
			// Counts output columns below Root: one per node, two for a MINMAX node because it has
			// both a Max and a Min series. Example: three nodes, one of them MINMAX, gives 4.
			int numItems = 0;
			foreach (MeasNode node in Root.GetNextNode())
			{
				if (node != Root)
				{
					// The extra count stands for the Min series of the MinMaxChild twin.
					if (node.SubType == ParameterGroupEnum.MINMAX)
					{
						numItems++;
					}
					numItems++;
				}
			}
			return numItems;
		}

		/// <summary>
		/// Count None-Identical nodes
		/// </summary>
		/// <param name="Root"></param>
		/// <returns></returns>
		public static int GetCountOfDifferentDescriptions(MeasNode Root)
		{
			// Same counting as GetCount, but over GetNextNodeWithDifferentDescription, so
			// consecutive nodes that share a description count once.
			int numItems = 0;
			foreach (MeasNode node in Root.GetNextNodeWithDifferentDescription())
			{
				if (node != Root)
				{
					if (node.SubType == ParameterGroupEnum.MINMAX)
					{
						numItems++;
					}
					numItems++;
				}
			}
			return numItems;
		}

		/// <summary>
		/// Find min/max of utc range of this node and childs
		/// </summary>
		/// <param name="Root"></param>
		/// <param name="database"></param>
		/// <param name="MinDateTime"></param>
		/// <param name="MaxDateTime"></param>
		/// <returns></returns>
		public static bool GetUtcDateTimeRange(MeasNode Root, DataBase database,
			ref DateTime MinDateTime, ref DateTime MaxDateTime)
		{
			// The start values are inverted (min = now, max = 1970), so any real data range
			// narrows them.
			MinDateTime = DateTime.Now;
			MaxDateTime = TimeZoneClass.DateTime1970;
			bool ok = Root.GetDateTimeRange(database, ref MinDateTime, ref MaxDateTime);
			if (!ok)
			{
				MinDateTime = TimeZoneClass.DateTime1970;
				MaxDateTime = DateTime.Now;
			}
			// Equal ends are widened by one second so the returned range always has a nonzero
			// length.
			if (MinDateTime == MaxDateTime)
			{
				MaxDateTime = MinDateTime.AddSeconds(1);
			}
			return ok;
		}

		/// <summary>
		/// Get min/max from child nodes
		/// </summary>
		/// <param name="database"></param>
		/// <param name="MinDateTime"></param>
		/// <param name="MaxDateTime"></param>
		/// <returns></returns>
		public bool GetDateTimeRange(DataBase database, 
			ref DateTime MinDateTime, ref DateTime MaxDateTime)
		{
			// Widens MinDateTime/MaxDateTime with this subtree's logged data. For series other
			// than EVENTS and MEAS, it then clamps them to the union of the configuration ranges
			// of the root's top-level nodes. Example: data 01:00–05:00 and config 02:00–04:00 give
			// 02:00–04:00.
			bool ok = false;

			DateTime utc_max = TimeZoneClass.DateTime2106;
			DateTime utcEnd = utc_max;
			DateTime utc0 = TimeZoneClass.DateTime1970;
			TableInfo ti = new TableInfo();
			ti.Name = "LoggerData";

			// Children are handled first, so their ranges are already merged before this node adds
			// its own.
			foreach (MeasNode node in ChildNodes)
			{
				if (node.GetDateTimeRange(database, ref MinDateTime, ref MaxDateTime))
				{
					ok = true;
				}
			}

			ti.DeviceType = this.DeviceType;
			// Group nodes and nodes with UniqueId 0 have no data table of their own and report
			// success without a read.
			if (ti.DeviceType == DeviceTypeEnum.NONE)
			{
				return true;
			}
			ti.DeviceSpecific = this.MeasValueType.SubType;
			ti.ParameterType = DatenTypeEnum.LOG;
			ti.Identification = this.UniqueId;
			if (ti.Identification == 0)
			{
				return true;
			}
			try
			{
				// In this call utcEnd receives the earliest time and utc0 the latest, despite the
				// names. A read failure leaves ok as it was and skips the rest for this node.
				database.ReadUtcRange(ti, ref utcEnd, ref utc0);
				if (utcEnd < MinDateTime)
				{
					MinDateTime = utcEnd;
				}
				if (utc0 > MaxDateTime)
				{
					MaxDateTime = utc0;
				}
				ok = true;
			}
			catch
			{
				return ok;
			}

			// EVENTS and MEAS series keep their raw data range and skip the configuration clamp.
			switch (this.MeasValueType.SubType)
			{
				case ParameterGroupEnum.EVENTS:
				case ParameterGroupEnum.MEAS:
					return ok;
			}
			
			DateTime configEnd = TimeZoneClass.DateTime1970;
			DateTime configStart = utc_max;
			// Root.ChildNodes covers only the top-level nodes, so deeper configuration ranges do
			// not take part in this union.
			foreach (MeasNode node in this.Root.ChildNodes)
			{
				if (configStart > node.UtcConfigRange.Start)
				{
					configStart = node.UtcConfigRange.Start;
				}
				if (configEnd < node.UtcConfigRange.End)
				{
					configEnd = node.UtcConfigRange.End;
				}
			}
			// A configuration end beyond DateTime2106 is replaced by the data's latest time.
			if (configEnd > utc_max)
			{
				configEnd = utc0;
			}
			if (utcEnd < configStart)
			{
				utcEnd = configStart;
			}
			if (utc0 > configEnd)
			{
				utc0 = configEnd;
			}
			
			// These compare in the opposite direction to the widening above, so the shared bounds
			// are pulled in to the clamped data range.
			if (utcEnd > MinDateTime)
			{
				MinDateTime = utcEnd;
			}
			if (utc0 < MaxDateTime)
			{
				MaxDateTime = utc0;
			}

			return ok;
		}

		/// <summary>
		/// Creates the Min twin on first use, then each time copies the owner's table window,
		/// identity and subtype into it.
		/// </summary>
		public void CopyParametersToMinMax()
		{
			bool isNew = false;

			if (minmaxchild == null)
			{
				minmaxchild = new MeasNode(this.measvaluetype.SubType);
				isNew = true;
			}
			// The twin gets no children and is not added to any child list, so tree walks never
			// reach it; code reaches it only through MinMaxChild.
			minmaxchild.ChildNodes = null;
			minmaxchild.currentutcindex = 0;
			minmaxchild.description = description;
			minmaxchild.devicetype = this.devicetype;
			minmaxchild.MeasType = this.MeasType;
			minmaxchild.measvaluetype = this.measvaluetype;
			minmaxchild.minmaxchild = null;
			minmaxchild.NumValues = this.NumValues;
			minmaxchild.rowid = this.rowid;
			minmaxchild.StartIndexInTable = this.StartIndexInTable;
			minmaxchild.SubType = this.SubType;
			minmaxchild.uniqueid = this.uniqueid;
			minmaxchild.unit = this.unit;
			minmaxchild.utc = this.utc;
			// Pointing the twin's parent at its owner is what makes FullDescription return " Min"
			// and lets the twin's Root resolve to the owner's root.
			minmaxchild.parentnode = this;
			minmaxchild.UtcConfigRange = new ConfigRange(this.UtcConfigRange);
			// Report is copied only when the twin is created, so a later change to the Min
			// column's Report flag survives refreshes.
			if (isNew)
			{
				minmaxchild.report = this.report;
			}
		}

		/// <summary>
		/// get root
		/// </summary>
		/// <returns></returns>
		protected MeasNode GetRoot()
		{
			// Follows parent links until a node without a parent. For a twin this ends at its
			// owner's root.
			if (ParentNode == null)
			{
				return this;
			}
			else
			{
				return ParentNode.GetRoot();
			}
		}

		/// <summary>
		/// Get maximum of the child nodes ID-values
		/// </summary>
		/// <returns></returns>
		protected int GetMaxID()
		{
			// Starts at 0 so negative IDs such as the root's -1 never become the maximum.
			int maxID = 0;
			if (RowID > maxID)
			{
				maxID = RowID;
			}
			foreach (MeasNode node in ChildNodes)
			{
				int id = node.GetMaxID();
				if (id > maxID)
				{
					maxID = id;
				}
			}
			return maxID;
		}
		
		/// <summary>
		/// Navigation method
		/// </summary>
		/// <returns></returns>
		public System.Collections.IEnumerable GetNextNode()
		{
			// Post-order walk: every descendant is yielded before its parent and this node comes
			// last. Several callers depend on the root being yielded last.
			foreach (MeasNode node in ChildNodes)
			{
				foreach (MeasNode foundNode in node.GetNextNode())
				{
					yield return foundNode;
				}
			}
			// Yielding the node itself after its children is what puts the starting node at the
			// end of the sequence.
			yield return this;
		}

		/// <summary>
		/// Like GetNextNode, but a MINMAX node also yields its twin just before itself. That twin
		/// is null if CopyParametersToMinMax has not run yet.
		/// </summary>
		public System.Collections.IEnumerable GetNextMinMaxNode()
		{
			foreach (MeasNode node in ChildNodes)
			{
				foreach (MeasNode foundNode in node.GetNextMinMaxNode())
				{
					yield return foundNode;
				}
			}
			if (this.measvaluetype.SubType == ParameterGroupEnum.MINMAX)
			{
				// The twin is yielded before its owner, so a Min column precedes the matching Max
				// node in this sequence.
				yield return this.MinMaxChild;
			}
			yield return this;
		}

		/// <summary>
		/// Post-order walk of each child's subtree that skips a node whose description equals the
		/// last one yielded (at first, this node's). Only runs of equal descriptions collapse: A,
		/// A, B, A yields A, B, A, then this node.
		/// </summary>
		public System.Collections.IEnumerable GetNextNodeWithDifferentDescription()
		{
			string description = this.Description;
			foreach (MeasNode node in ChildNodes)
			{
				foreach (MeasNode foundNode in node.GetNextNode())
				{
					// Only the last yielded description is remembered, so a name that comes back
					// later is yielded again.
					if (foundNode.Description != description)
					{
						yield return foundNode;
						description = foundNode.Description;
					}
				}
			}
			yield return this;
		}

		/// <summary>
		/// Delete node
		/// </summary>
		public void Delete()
		{
			for (int indx = ChildNodes.Count-1; indx > 0; indx--)
			{
				ChildNodes[indx].Delete();
			}
			// Removing the node from its parent's list is what takes its subtree out of all later
			// walks, which follow ChildNodes.
			if (ParentNode != null)
			{
				ParentNode.ChildNodes.Remove(this);
			}
			
		}

		/// <summary>
		/// Insert node after this node
		/// </summary>
		/// <param name="NewNode"></param>
		public void Insert(MeasNode NewNode)
		{
			// A parentless node has no siblings, so the new node becomes its last child instead.
			if (ParentNode == null)
			{
				ChildNodes.Add(NewNode);
				NewNode.ParentNode =  this;
				return;
			}
			int indx = ParentNode.ChildNodes.IndexOf(this);
			// Places NewNode right after this node; when this node is last, Add appends it.
			// NewNode is not removed from any list it already belongs to.
			if (indx < ParentNode.ChildNodes.Count-1)
			{
				ParentNode.ChildNodes.Insert(indx+1, NewNode);
			}
			else
			{
				ParentNode.ChildNodes.Add(NewNode);
			}
			NewNode.ParentNode = ParentNode;
		}

		/// <summary>
		/// Get prev sibling
		/// </summary>
		/// <returns></returns>
		protected MeasNode GetPrev()
		{
			// The loop starts at 1 because the first child has no previous sibling. Both that case
			// and a node missing from its parent's list return the parent.
			if (ParentNode == null)
			{
				return null;
			}
			// Example: parent children [A, B, C] and this is C, so the loop finds it at 2 and
			// returns B.
			for (int indx = 1; indx < ParentNode.ChildNodes.Count; indx++)
			{
				if (ParentNode.ChildNodes[indx] == this)
				{
					return ParentNode.ChildNodes[indx-1];
				}
			}
			return ParentNode;
		}

		/// <summary>
		/// Move node to becomi children of upper node
		/// </summary>
		public void MoveToChild()
		{
			// Makes the node the last child of its previous sibling, one level deeper.
			if (ParentNode == null)
			{
				return;
			}
			// For a first child GetPrev returns the parent itself, so the node only moves to the
			// end of the same list.
			MeasNode node = GetPrev();
			if (node == null)
			{
				return;
			}
			ParentNode.ChildNodes.Remove(this);
			node.ChildNodes.Add(this);
			ParentNode = node;
		}

		/// <summary>
		/// Move to become sibling of parent
		/// </summary>
		public void MoveToParent()
		{
			// Moves the node out one level, directly after its former parent in the grandparent's
			// list.
			if (ParentNode == null)
			{
				return;
			}
			if (ParentNode.ParentNode == null)
			{
				return;
			}
			MeasNode parentsParent = ParentNode.ParentNode;
			// For a parent that is a first child, GetPrev returns the grandparent. IndexOf then
			// gives -1, and the insert lands at 1, right after the parent.
			MeasNode parentsPrevSibling = ParentNode.GetPrev();
			ParentNode.ChildNodes.Remove(this);
			int indx = parentsParent.ChildNodes.IndexOf(parentsPrevSibling);
			// The parent sits at indx+1, so indx+2 is just after it. Example: [A, P, C] with P the
			// parent gives [A, P, node, C]. When P is last, Add does the same.
			if (indx < parentsParent.ChildNodes.Count - 2)
			{
				parentsParent.ChildNodes.Insert(indx + 2, this);
			}
			else
			{
				parentsParent.ChildNodes.Add(this);
			}
			ParentNode = parentsParent;
		}

		/// <summary>
		/// recursively check node
		/// </summary>
		/// <returns></returns>
		protected bool IsMeasNodeValid()
		{
			// A group is valid only with at least one child and with every child valid.
			if (DeviceType == DeviceTypeEnum.NONE)
			{
				if (ChildNodes.Count == 0)
				{
					return false;
				}
				foreach (MeasNode node in ChildNodes)
				{
					if (!node.IsMeasNodeValid())
					{
						return false;
					}
				}
				return true;
			}

			// A device leaf counts as valid when it has a nonzero quantity code.
			if (ChildNodes.Count == 0 && measvaluetype.MeasuredQuantityType.MeasuredQuantityCode != 0)
			{
				return true;
			}

			int validChilds = 0;
			foreach (MeasNode node in ChildNodes)
			{
				if (node.IsMeasNodeValid())
				{
					validChilds++;
				}
			}

			if (ChildNodes.Count-1 != validChilds)
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Counts every node GetNextNode yields, including this one, so a leaf returns 1.
		/// </summary>
		public int GetTotalChildCount()
		{
			int numChilds = 0;
			foreach (MeasNode node in GetNextNode())
			{
				numChilds++;
			}
			return numChilds;
		}

		/// <summary>
		/// A sum node is a group (DeviceType NONE) with at least one child.
		/// </summary>
		public bool IsValidSum()
		{
			if (DeviceType != DeviceTypeEnum.NONE || ChildNodes.Count == 0)
			{
				return false;
			}
			return true;
		}

		public bool IsValidDifference()
		{
			// A difference node is a group whose parent is a device node and which is the only
			// group among its parent's children. Example: device parent with [device, device,
			// group] makes that group a difference.
			if (DeviceType != DeviceTypeEnum.NONE || ParentNode == null || 
				ParentNode.DeviceType == DeviceTypeEnum.NONE)
			{
				return false;
			}

			// Counts appearances of this node in the parent's list. A node missing from the list,
			// such as a twin, gives 0 and is rejected.
			int numThis = 0;
			foreach (MeasNode node in ParentNode.ChildNodes)
			{
				if (node.DeviceType == DeviceTypeEnum.NONE)
				{
					if (node != this)
					{
						return false;
					}
					else
					{
						numThis++;
					}
				}
			}
			if (numThis == 1)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Get correct start index
		/// </summary>
		/// <param name="Table"></param>
		/// <returns></returns>
		private int GetConfigurationStartIndex(DataTable Table)
		{
			// Moves the series start forward to the first row at or after the configuration start.
			// The scan stops when the description changes or at the row before the last. Otherwise
			// the old start is kept.
			int tableIndex = Table.Rows.Count;
			if (StartIndexInTable > tableIndex-1 || UtcConfigRange == null)
			{
				return StartIndexInTable;
			}
		
			// Example: rows 10–13 of this series at 00:00, 00:10, 00:20, 00:30 with config start
			// 00:25 return row 13.
			for (int indx = StartIndexInTable; indx < tableIndex - 1; indx++)
			{
				DataRow row = Table.Rows[indx];
				string desc = row[IndexDescription].ToString();
				if (desc != Description)
				{
					return StartIndexInTable;
				}
				DateTime utc = (DateTime)row[IndexUtc];
				if (utc >= UtcConfigRange.Start)
				{
					return indx;
				}
				if (utc > UtcConfigRange.End)
				{
					return StartIndexInTable;
				}
			}
			return StartIndexInTable;
		}
			
		/// <summary>
		/// Find start index and number of values for all nodes
		/// </summary>
		public void GetTableInformation(DataTable Table)
		{
			// Fills StartIndexInTable, NumValues and unit for every node in the tree. First it
			// splits the table into consecutive runs of equal description, then it matches each
			// node to a run by name.
			if (Table.Rows.Count == 0)
			{
				return;
			}

			//Dictionary Item
			List<string> lookupTable = new List<string>();
			List<int> lookupStart = new List<int>();
			List<int> lookupEnd = new List<int>();
			string description = string.Empty;
			int indx = 0;
			// indx grows only for rows whose value is not DBNull, so the recorded starts and ends
			// count those rows. Example: P, P, P, Q, Q gives runs P 0–2 and Q 3–4.
			foreach (DataRow row in Table.Rows)
			{
				string key = row[IndexDescription].ToString();
				object value = row[IndexValue];
				double dblvalue;
				if (value != System.DBNull.Value)
				{
					dblvalue = (double)value;
					if (lookupTable.Count == 0)
					{
						description = key;
						lookupTable.Add(key);
						lookupStart.Add(indx);
					}
					// A new run starts whenever the description changes. A name that comes back
					// later gets a second entry, but IndexOf below always finds the first one.
					if (description != key)
					{
						description = key;
						lookupTable.Add(key);
						lookupStart.Add(indx);
						lookupEnd.Add(indx - 1);
					}
					indx++;
				}
			}
			// Closes the last run, which no change of description ended.
			lookupEnd.Add(indx - 1);

			int index = this.Description.IndexOf(this.Description);
			// set defaults
			this.StartIndexInTable = lookupStart[index];
			this.NumValues = lookupEnd[index] - lookupStart[index];

			MeasNode minmaxnode;
			// GetNextNode yields children before parents, so a parent promoted to MINMAX below is
			// itself handled as MINMAX when the walk reaches it.
			foreach (MeasNode node in this.Root.GetNextNode())
			{
				// A difference node under a MINMAX device takes on the MINMAX subtype, so it reads
				// Max/Min series like its parent.
				if (node.IsValidDifference() && node.ParentNode.MeasValueType.SubType == ParameterGroupEnum.MINMAX)
				{
					node.MeasValueType.SubType = ParameterGroupEnum.MINMAX;
				}

				if (node.MeasValueType.SubType == ParameterGroupEnum.MINMAX)
				{
					if (node.ParentNode != null)
					{
						// The subtype is set on the existing MeasValueType rather than through the
						// SubType setter.
						if (node.ParentNode.MeasValueType.SubType != ParameterGroupEnum.MINMAX)
                        {
                            node.ParentNode.MeasValueType.SubType = ParameterGroupEnum.MINMAX;
						}
					}
					// The twin must be refreshed before its lookup, because it takes its
					// description and window from the owner.
					node.CopyParametersToMinMax();
					// FullDescription gives "<name> Max" here. Example: a run 100–147 with an
					// unchanged start gives NumValues 147 - 100 + 1 = 48.
					index = lookupTable.IndexOf(node.FullDescription);
					if (index < 0)
					{
						node.StartIndexInTable = 0;
						node.NumValues = 0;
					}
					else
					{
						node.StartIndexInTable = lookupStart[index];
						node.StartIndexInTable = node.GetConfigurationStartIndex(Table);
						// Counts the rows from the configuration-adjusted start to the run's end,
						// inclusive.
						node.NumValues = lookupEnd[index] - node.StartIndexInTable + 1;
						node.unit = node.GetUnit(0, Table);
					}

					minmaxnode = node.MinMaxChild;
					// The twin's series is the run named "<name> Min"; without one the twin gets
					// an empty window.
					index = lookupTable.IndexOf(node.Description + " Min");
					if (index < 0)
					{
						minmaxnode.StartIndexInTable = 0;
						minmaxnode.NumValues = 0;
					}
					else
					{
						minmaxnode.StartIndexInTable = lookupStart[index];
						// The start here is recomputed from the Min node.
						minmaxnode.StartIndexInTable = minmaxnode.GetConfigurationStartIndex(Table);
						minmaxnode.NumValues = lookupEnd[index] - minmaxnode.StartIndexInTable + 1;
						minmaxnode.unit = minmaxnode.GetUnit(0, Table);
					}
				}
				else
				{
					index = lookupTable.IndexOf(node.Description);
					if (index < 0)
					{
						node.StartIndexInTable = 0;
						node.NumValues = 0;
					}
					else
					{
						node.StartIndexInTable = lookupStart[index];
						node.StartIndexInTable = node.GetConfigurationStartIndex(Table);
						node.NumValues = lookupEnd[index] - node.StartIndexInTable + 1;
						node.unit = node.GetUnit(0, Table);
					}
				}
			}
			// Runs after every table unit is known, so group nodes (MeasType 0) can take a common
			// unit from their children.
			foreach (MeasNode node in this.Root.GetNextNode())
			{
				if (node.MeasType == 0)
				{
					node.unit = node.GetCommonUnit(null);
				}
			}
		}
	
		/// <summary>
		/// Get max num values to display in dataview
		/// </summary>
		/// <returns></returns>
		public int GetMaxNumRows()
		{
			// Largest NumValues in this subtree, giving the row count needed to show every series.
			int numrows = this.NumValues;
			int tmpnum;
			foreach (MeasNode node in ChildNodes)
			{
				tmpnum = node.GetMaxNumRows();
				if (tmpnum > numrows)
				{
					numrows = tmpnum;
				}
			}
			return numrows;
		}

		/// <summary>
		/// Get common unit of child nodes as comma separated string
		/// </summary>
		/// <param name="DeltaNode"></param>
		/// <returns></returns>
		private string GetCommonUnit(MeasNode DeltaNode)
		{
			// A group returns the single unit its children share, ignoring empty ones. It returns
			// "..." when two differ, and null when there are no children. Example: kW, "", kW
			// gives kW; kW, kWh gives "...". A device returns its own unit.
			string result = null;
			if (DeviceType == DeviceTypeEnum.NONE)
			{
				// A difference node uses its parent's children minus itself, because it shows the
				// parent minus those siblings.
				if (IsValidDifference() && DeltaNode == null)
				{
					result = ParentNode.GetCommonUnit(this);
					return result;
				}
				foreach (MeasNode node in ChildNodes)
				{
					if (node != DeltaNode)
					{
						string tmp = node.GetCommonUnit(null);
						if (string.IsNullOrEmpty(result))
						{
							result = tmp;
						}
						else
						{
							// Stops at the first conflicting non-empty unit.
							if (result != tmp && !string.IsNullOrEmpty(tmp))
							{
								return "...";
							}
						}
					}
				}
				return result;
			}
			else
			{
				return this.unit;
			}
		}

		/// <summary>
		/// use minimimum UTC time of leaf to determine min utc
		/// </summary>
		/// <returns></returns>
		public DateTime GetMinUtc(DataTable Table)
		{
			// A group returns the earliest first-row UTC among its children, capped at the current
			// time; an empty group returns DateTime.Now.
			DateTime result = DateTime.Now;
			if (DeviceType == DeviceTypeEnum.NONE)
			{
				DateTime dt;
				foreach(MeasNode node in ChildNodes)
				{
					dt = node.GetMinUtc(Table);
					if (dt < result)
					{
						result  = dt;
					}
				}
				return result;
			}
			else
			{
				// A device returns the UTC of the first row in its window.
				DataRow row = Table.Rows[StartIndexInTable];
				result = (DateTime) row[IndexUtc];
				return result;
			}
		}

		public DateTime GetMaxUtc(DataTable Table)
		{
			// Latest UTC over the subtree, the Min twin and the last row of this node's own
			// window.
			DateTime result = TimeZoneClass.DateTime1970;
			DateTime dt = result;
			DateTime returnedUtc = dt;
			if (ChildNodes != null)
			{
				foreach (MeasNode node in ChildNodes)
				{
					returnedUtc = node.GetMaxUtc(Table);
					if (returnedUtc > dt)
					{
						dt = returnedUtc;
					}
				}
			}
			// A group with at least one child time after 1970 returns right away; it has no rows
			// of its own.
			if (dt > result && DeviceType == DeviceTypeEnum.NONE)
			{
				return dt;
			}
			// For a MINMAX node the Min series may end later than the Max series, so the twin is
			// included.
			if (this.measvaluetype.SubType == ParameterGroupEnum.MINMAX &&
				MinMaxChild != null)
			{
				returnedUtc = MinMaxChild.GetMaxUtc(Table);
				if (returnedUtc > dt)
				{
					dt = returnedUtc;
				}
			}

			// Example: start 100 and NumValues 48 give row 147. An empty window at start 0 gives
			// -1 and is skipped.
			int lastIndex = this.StartIndexInTable+NumValues-1;
			if (lastIndex >= 0)
			{
				DataRow row = Table.Rows[lastIndex];
				returnedUtc = (DateTime)row[IndexUtc];
				
				if (returnedUtc > dt)
				{
					dt = returnedUtc;
				}
			}
			return dt;
		}

		private TimeSpan GetDeltaTimeSpan(DataTable Table)
		{
			// Estimates the logging step as the first nonzero difference between the window's
			// first row and one of the next four rows. For MINMAX nodes it reads column 5 instead
			// of the UTC column. Example: 00:00, 00:00, 00:15 gives 15 minutes.
			int timeRandomness = 1;
			if (this.SubType == ParameterGroupEnum.MINMAX)
			{
				timeRandomness = 5;
			}
			TimeSpan result = new TimeSpan();
			
			if (NumValues > 1)
			{
				int StartIndex = StartIndexInTable;
				// Needs rows StartIndex through StartIndex+5 in the table; otherwise it returns a
				// zero TimeSpan.
				if (StartIndex+5 >= Table.Rows.Count)
				{
					return result;
				}
				DataRow row = Table.Rows[StartIndex];
				DateTime utc1 = (DateTime) row[timeRandomness];
				// Only rows 1–4 after the start are compared, so a zero result means the first
				// five times were identical.
				for (int ii=1; ii<5; ii++)
				{
					row = Table.Rows[StartIndex+ii];
					DateTime utc2 = (DateTime)row[timeRandomness];
					result = utc2 - utc1;
					if (result.Ticks > 0)
					{
						return result;
					}
				}
			}
			return result; 
		}

		public TimeSpan GetMinimumLoggerInterval(bool DisableNotReported)
		{
			// 73000 days is a starting value any real interval undercuts. A group returns the
			// smallest nonzero interval of its direct children, or that starting value if none. A
			// device returns its own interval, even zero.
			TimeSpan result = new  TimeSpan(73000,0,0,0);
			
			if (DeviceType == DeviceTypeEnum.NONE)
			{
				TimeSpan childInterval ;
				foreach (MeasNode node in ChildNodes)
				{
					// A child counts when it is reported, when filtering is off, or when it is
					// itself a group with children.
					if (node.Report || ! DisableNotReported ||
						node.ChildNodes.Count > 0)
					{
						childInterval = node.loggerinterval;
						if (childInterval.Ticks != 0)
						{
							if (childInterval < result)
							{
								result = childInterval ;
							}
						}
					}
				}
				return result;
			}
			else
			{
				result = loggerinterval; 
			}
			return result;
		}

		public TimeSpan GetMinDeltaTimeSpan(DataTable Table, bool DisableNotReported)
		{
			// Same selection as GetMinimumLoggerInterval, but measured from the table rows through
			// GetDeltaTimeSpan and recursing into child groups.
			TimeSpan result = new  TimeSpan(73000,0,0,0);
			
			if (DeviceType == DeviceTypeEnum.NONE)
			{
				TimeSpan childInterval ;
				foreach (MeasNode node in ChildNodes)
				{
					if (node.Report || ! DisableNotReported ||
						node.ChildNodes.Count > 0)
					{
						// A child whose start lies past the last table row has no rows to measure
						// and is skipped.
						if (node.StartIndexInTable <= Table.Rows.Count-1)
						{
							childInterval = node.GetMinDeltaTimeSpan(Table, DisableNotReported);
							if (childInterval.Ticks != 0)
							{
								if (childInterval < result)
								{
									result = childInterval ;
								}
							}
							else
							{
								// The node's own step is compared against the running minimum.
								TimeSpan ownDelta = GetDeltaTimeSpan(Table);
								if (ownDelta.Ticks != 0 && ownDelta < result)
								{
									result = ownDelta;
								}
							}
						}
					}
				}
				return result;
			}
			else
			{
				result = GetDeltaTimeSpan(Table);
			}
			return result; 
		}

		/// <summary>
		/// Synchronize index start index and number of values
		/// </summary>
		public void SynchronizeUTC(DataTable Table)
		{
			// Aligns the children on the latest child UTC and limits this node's NumValues to the
			// fewest rows any child has left.
			if (ChildNodes.Count == 0)
			{
				return;
			}

			// First pass only finds the latest child time; the windows are moved in the second
			// pass.
			foreach (MeasNode node in ChildNodes)
			{
				if (node.UTC > UTC)
				{
					UTC = node.UTC;
				}
			}
			// Starts above any child count, so the first child always lowers it.
			this.NumValues = 999999999;

			DataRow row;
			foreach (MeasNode node in ChildNodes)
			{
				// Each step copies the UTC of the row at the start into the node, then moves the
				// start past that row. The loop stops once the node's UTC reaches the target or
				// its rows run out.
				while(node.UTC < UTC && node.NumValues > 0)
				{
					row = Table.Rows[node.StartIndexInTable];
					node.UTC = (DateTime)row[IndexUtc];
					node.StartIndexInTable++;
					node.NumValues--;
				}
				if (this.NumValues > node.NumValues)
				{
					this.NumValues = node.NumValues;
				}
			}
		}

		/// <summary>
		/// Increment identical descriptioins by adding _x
		/// </summary>
		public void IncrementDescription() 
		{
			// Appends or raises a numeric suffix after the last underscore. Examples: "Pump_3"
			// becomes "Pump_4", "Pump_A" becomes "Pump_A_1", "Pump" becomes "Pump_1".
			int foundindx = 0;
			foundindx = this.description.LastIndexOf('_');
			int lastdigitint = 1;
			// An underscore at position 0 does not count, so "_5" becomes "_5_1".
			if (foundindx > 0)
			{
				string lastdigit = description.Substring(foundindx+1);
				if (int.TryParse(lastdigit, out lastdigitint))
				{
					lastdigitint++;
					this.description = this.description.Remove(foundindx+1);
				}
				else
				{
					lastdigitint = 1;
					this.description += '_';
				}
			}
			else
			{
				this.description += '_';
			}
			this.description += lastdigitint.ToString();
		}

		/// <summary>
		/// Counts nodes in this subtree that share Node's description but differ in device,
		/// UniqueId, subtype or quantity code. Exact duplicates, including Node itself, are not
		/// counted.
		/// </summary>
		internal int GetNumOfIdenticalDescriptions(MeasNode Node)
		{
			int numItems = 0;
			foreach(MeasNode node in ChildNodes)
			{
				numItems += node.GetNumOfIdenticalDescriptions(Node);
			}
			if (Node.Description == this.description)
			{
				// Nodes with the same name and the same signal are treated as one series, so only
				// a real conflict counts.
				if (Node.DeviceType != this.DeviceType ||
					Node.UniqueId != this.UniqueId ||
					Node.MeasValueType.SubType != this.MeasValueType.SubType ||
					Node.MeasType != this.MeasType)
				{
					numItems++;
				}
			}
			return numItems;
		}

		public override string ToString()
		{
			string result;

			// Device nodes are shown with their enum name in front, for example "<DeviceType>
			// Pump".
			if (DeviceType == DeviceTypeEnum.NONE)
			{
				result = Description;
			}
			else
			{
				result = DeviceType.ToString()+ " " + Description;
			}
			return result;
		}

		public bool IsMeter()
		{
			return IsMeter(this);
		}

		public static MeasGroupSet.ValueTreeDataTable GetTable(MeasNode Root)
		{
			// One row per node except the parentless root, in post-order, so every child's row
			// comes before its parent's.
			MeasGroupSet.ValueTreeDataTable gpTable = new MeasGroupSet.ValueTreeDataTable();

			foreach(MeasNode node in Root.GetNextNode())
			{
				if (node.ParentNode != null)
				{
					node.AddRowToTable(gpTable);
				}
			}

			return gpTable;
		}

		/// <summary>
		/// A group sums its children at the same relative index, recursively, so children 2.5 and
		/// 4.0 give 6.5. A device reads the value column at StartIndexInTable + Index.
		/// </summary>
		public double GetValue(int Index, DataTable Table)
		{
			if (DeviceType == DeviceTypeEnum.NONE)
			{
				double result = 0.0;
				foreach(MeasNode node in ChildNodes)
				{
					result += node.GetValue(Index, Table);
				}
				return result;
			}
			else
			{
				DataRow row = Table.Rows[StartIndexInTable + Index];
				return (double) row[MeasNode.IndexValue];
			}
		}

		/// <summary>
		/// Must run before any GetNext* playback, because GetNextUtcIndex only moves the cursor
		/// forward. Twins are reset too, since they are not in ChildNodes.
		/// </summary>
		public void ResetAllUtcIndex()
		{
			currentutcindex = StartIndexInTable;
			if (measvaluetype.SubType == ParameterGroupEnum.MINMAX)
			{
				if (minmaxchild != null)
				{
					minmaxchild.currentutcindex = minmaxchild.StartIndexInTable;
				}
			}
			foreach (MeasNode node in ChildNodes)
			{
				node.ResetAllUtcIndex();
			}
		}

		public void ResetNodeUtcIndex()
		{
			currentutcindex = StartIndexInTable;
		}

		/// <summary>
		/// Puts the cursor on the window's last row. With NumValues 0 it lands one row before the
		/// start.
		/// </summary>
		public void SetUtcIndexToEnd()
		{
			currentutcindex = StartIndexInTable + NumValues-1;
		}

		public string GetActualUnit(DataTable Table)
		{
			// A cursor of -1 means no current row.
			if (currentutcindex < 0)
			{
				return string.Empty;
			}
			DataRow row = Table.Rows[currentutcindex];
			return (string)row[MeasNode.IndexUnit];
		}

		public DateTime GetActualUtcMinMax(DataTable Table)
		{
			if (currentutcindex < 0)
			{
				return new DateTime();
			}
			DataRow row = Table.Rows[currentutcindex];
			return (DateTime)row[MeasNode.IndexUtc];
		}

		/// <summary>
		/// Check if data are interrupted
		/// </summary>
		/// <param name="NextUtc"></param>
		/// <param name="Table"></param>
		/// <param name="DeltaIndex"></param>
		/// <returns></returns>
		private bool IsDataInterrupted(DateTime NextUtc, DataTable Table, int DeltaIndex, TimeSpan dataInterval)
		{
			// Returns false when the gap from the current row to NextUtc is more than 1.5 times a
			// reference step. That step is the spacing back to the row DeltaIndex rows earlier, or
			// dataInterval if larger. Example: rows 10 min apart, dataInterval 5 min, NextUtc 20
			// min later gives false.
			DataRow row1 = Table.Rows[currentutcindex];
            DataRow row2;
            TimeSpan minInterval;
            // Without DeltaIndex earlier rows in the window, there is no step to compare, and no
            // gap is reported.
            if (currentutcindex >= this.StartIndexInTable + DeltaIndex)
            {
                row2 = Table.Rows[this.currentutcindex - DeltaIndex];
                minInterval = ((DateTime)row1[IndexUtc] - (DateTime)row2[IndexUtc]);
                if (minInterval < dataInterval)
                {
                    minInterval = dataInterval;
                }
                // The comparison is in seconds; a gap exactly 1.5 times the step still counts as
                // continuous.
                if ((NextUtc - (DateTime)row1[IndexUtc]).TotalSeconds > (minInterval.TotalSeconds * 1.5))
                {
                    return false;
                }
            }
			return true;
		}

		/// <summary>
		/// Get next value of measurement
		/// </summary>
		/// <param name="NextUtc"></param>
		/// <param name="Table"></param>
		/// <param name="Valid"></param>
		/// <returns></returns>
		public double GetNextValue(DateTime NextUtc, DataTable Table, ref bool Valid, ref bool DataInterrupted, TimeSpan dataInterval)
		{
			// Reads the value at NextUtc from the row the cursor lands on. Valid stays false
			// outside the config range or when the window is used up.
			Valid = false;
			GetNextUtcIndex(NextUtc, Table);
			// The cursor is moved before this range check, so it keeps advancing even for times
			// outside the configuration range.
			if (NextUtc < UtcConfigRange.Start)
			{
				return 0.0;
			}
			else if (NextUtc > UtcConfigRange.End)
			{
				return 0.0;
			}
			if (currentutcindex < 0)
			{
				return 0.0;
			}
			DataRow row = Table.Rows[currentutcindex];
			// DataInterrupted is only ever cleared here when a gap is found, never set back to
			// true, so callers initialise it for each step.
			if (!IsDataInterrupted(NextUtc, Table, 1, dataInterval))
			{
				DataInterrupted = false;
			}
			Valid = true;
			return (double) row[IndexValue];
		}

		/// <summary>
		/// Get next value of measurement
		/// </summary>
		/// <param name="NextUtc"></param>
		/// <param name="Table"></param>
		/// <param name="GetMinMaxValue"></param>
		/// <param name="Valid"></param>
		/// <returns></returns>
		public double GetNextValue(DateTime NextUtc, DataTable Table, bool GetMinMaxValue, ref bool Valid, ref bool DataInterrupted, TimeSpan MinInterruptedDelta)
		{
			// Chooses the series: a MINMAX node reads its own Max series when GetMinMaxValue is
			// true and its twin's Min series otherwise. Any other node always reads its own
			// series.
			double result = 0.0;
			bool getnormal = true;
			// For MINMAX nodes the flag's meaning flips from "always own series" to a choice
			// between the two series.
			if (MeasValueType.SubType==ParameterGroupEnum.MINMAX)
			{
				getnormal = GetMinMaxValue;
			}

			if (getnormal)
			{
				result = GetNextValue(NextUtc, Table, ref Valid, ref DataInterrupted, MinInterruptedDelta);
			}
			else
			{
				result = MinMaxChild.GetNextValue(NextUtc, Table,
					ref Valid, ref DataInterrupted, MinInterruptedDelta);
			}
			return result;
		}

		/// <summary>
		/// Get min/max values for min/max formating
		/// </summary>
		/// <param name="NextUtc"></param>
		/// <param name="Table"></param>
		/// <param name="MinValue"></param>
		/// <param name="MaxValue"></param>
		/// <param name="Valid"></param>
		public void GetNextRangeValue(DateTime NextUtc, DataTable Table,
			ref double MinValue, ref double MaxValue, ref bool Valid, ref bool DataInterrupted, TimeSpan dataInterval)
		{
			// The range starts from the cursor before this step moves it: old cursor + 4 when
			// above 0, otherwise 0. It ends at the new cursor + 3. Example: old 10, new 20 scans
			// rows 14–23; an unmoved cursor 10 reads only row 14.
			int lastIndex = currentutcindex;
			if (currentutcindex > 0)
			{
				lastIndex = currentutcindex + 4;
			}
			if (lastIndex < 0)
			{
				lastIndex = 0;
			}

			Valid = false;
			GetNextUtcIndex(NextUtc, Table);
			if (NextUtc < UtcConfigRange.Start)
			{
				return;
			}
			else if (NextUtc > UtcConfigRange.End)
			{
				return;
			}
			if (currentutcindex < 0)
			{
				return;
			}

			Valid = true;
			DataRow row = Table.Rows[lastIndex];
			MaxValue = (double) row[IndexValue];
			MinValue = MaxValue;
			// Min and max start from the row at lastIndex and are widened by every row up to
			// currentutcindex + 3.
			for (int indx = lastIndex; indx <= currentutcindex + 3; indx++)
			{
				row = Table.Rows[indx];
				double value = (double) row[IndexValue];
				if (value > MaxValue)
				{
					MaxValue = value;
				}
				if (value < MinValue)
				{
					MinValue = value;
				}
			}
			// Uses a four-row step as reference, matching the four-row offsets of the range.
			if (!IsDataInterrupted(NextUtc, Table, 4, dataInterval))
			{
				DataInterrupted = false;
			}
		}

		/// <summary>
		/// Get min and max from trend values
		/// </summary>
		/// <param name="NextUtc"></param>
		/// <param name="Table"></param>
		/// <param name="MinValue"></param>
		/// <param name="MaxValue"></param>
		/// <param name="Valid"></param>
		/// <param name="GetMinMaxValue"></param>
		/// <param name="DataInterrupted"></param>
		/// <param name="dataInterval"></param>
		public void GetNextRangeValue(DateTime NextUtc, DataTable Table,
			ref double MinValue, ref double MaxValue, ref bool Valid, bool GetMinMaxValue, ref bool DataInterrupted, TimeSpan dataInterval)
		{
			bool getnormal = true;
			if (MeasValueType.SubType == ParameterGroupEnum.MINMAX)
			{
				getnormal = GetMinMaxValue;
			}
			if (getnormal)
			{
				GetNextRangeValue(NextUtc, Table, 
					ref MinValue, ref MaxValue, ref Valid, ref DataInterrupted, dataInterval);
			}
			else
			{
				MinMaxChild.GetNextRangeValue(NextUtc, Table,
					ref MinValue, ref MaxValue, ref Valid, ref DataInterrupted, dataInterval);
			}
		}
	
		/// <summary>
		///  Calculate Sum of Values in Child Nodes
		/// </summary>
		/// <param name="NextUtc"></param>
		/// <param name="Table"></param>
		/// <param name="Valid"></param>
		/// <param name="GetMinMaxValue"></param>
		/// <param name="MinInterruptedDelta"></param>
		/// <returns></returns>
		public double GetNextSumValue(DateTime NextUtc, DataTable Table, 
			ref bool Valid, ref bool DataInterrupted, bool GetMinMaxValue, TimeSpan MinInterruptedDelta)
		{
			// Sums the children's next values, skipping a difference child. Valid is true only if
			// at least one value was added and NextUtc lies inside this node's config range.
			Valid = false;
			GetNextUtcIndex(NextUtc, Table);
			double result = 0.0;
			bool validvalue = false;
			// Every child is read, so all child cursors advance even when their values are not
			// added.
			foreach (MeasNode node in ChildNodes)
			{
				// ignore delta types (child nodes of delta type)
				if (!node.IsValidDifference())
				{
					bool validnodevalue = false;
					double value = 0;
					value = node.GetNextValue(NextUtc, Table, GetMinMaxValue, ref validnodevalue, ref DataInterrupted, MinInterruptedDelta);
					if (validnodevalue)
					{
						// DataInterrupted is shared across children: once one child clears it,
						// neither that child's value nor any later child's value in this step is
						// added.
						if (DataInterrupted)
						{
							result += value;
							// set primary valid flag that at least one value belongs to valid branch
							validvalue = true;
						}
					}
				}
			}
			// The range check comes after the children are read so their cursors still keep pace
			// with NextUtc.
			if (NextUtc < this.UtcConfigRange.Start || NextUtc > this.UtcConfigRange.End)
			{
				return 0.0;
			}

			Valid = validvalue;
			return result;
		}

		/// <summary>
		/// Subtract child nodes of parent from parent value
		/// </summary>
		/// <param name="NextUtc"></param>
		/// <param name="Table"></param>
		/// <param name="Valid"></param>
		/// <returns></returns>
		public double GetNextDiffValue(DateTime NextUtc, DataTable Table, 
			ref bool Valid, bool GetMinMaxValue, ref bool DataInterrupted, TimeSpan MinInterruptedDelta)
		{
			// Parent value minus the sum of the siblings. Example: parent 10 and siblings 3 and 4
			// give 3. Valid follows the siblings' validity only.
			Valid = false;
			GetNextUtcIndex(NextUtc, Table);
			double result = 0.0;
			bool validvalue = false;
			bool validparentvalue = false;
			// The parent's read also moves the parent's cursor and can clear DataInterrupted
			// before any sibling is read.
			double parentValue = ParentNode.GetNextValue(NextUtc, Table, GetMinMaxValue, ref validparentvalue, ref DataInterrupted, MinInterruptedDelta);
			foreach (MeasNode node in ParentNode.ChildNodes)
			{
				if (node != this)
				{
					bool validnodevalue = false;
					double value = 0;
					value = node.GetNextValue(NextUtc, Table, GetMinMaxValue, ref validnodevalue, ref DataInterrupted, MinInterruptedDelta);
					if (validnodevalue)
					{
						if (DataInterrupted)
						{
							result += value;
							// set primary valid flag that at least one value belongs to valid branch
							validvalue = true;
						}
					}
				}
			}
			if (NextUtc < this.UtcConfigRange.Start || NextUtc > this.UtcConfigRange.End)
			{
				return 0.0;
			}

			Valid = validvalue;
			// Returns the parent value even if no sibling value was added, with Valid false.
			return parentValue-result;
		}

		public void GetNextSumMinMaxValue(DateTime NextUtc, DataTable Table,
			ref double MinValue, ref double MaxValue, ref bool Valid, bool GetMaxValue, ref bool DataInterrupted, TimeSpan dataInterval)
		{
			// A group sums its children's Min and Max ranges. A device scans its own row range
			// like GetNextRangeValue, with the same +4/+3 offsets.
			Valid = false;

			int lastndIndex = currentutcindex;
			if (currentutcindex > 0)
			{
				lastndIndex = currentutcindex + 4;
			}
			if (lastndIndex < 0)
			{
				lastndIndex = 0;
			}

			GetNextUtcIndex(NextUtc, Table);
			MinValue = 0.0;
			MaxValue = 0.0;
			
			// GetMaxValue is passed to the children as their series choice, so MINMAX children
			// supply either their Max or their Min series.
			if (this.DeviceType == DeviceTypeEnum.NONE)
			{
				double Mini = 0.0;
				double Maxi = 0.0;
				bool OneValueValid = false;
				foreach(MeasNode node in ChildNodes)
				{
					bool localvalid = false;
					node.GetNextRangeValue(NextUtc, Table, ref Mini, ref Maxi, ref localvalid, GetMaxValue, ref DataInterrupted, dataInterval);
					if (localvalid)
					{
						MinValue += Mini;
						MaxValue += Maxi;
						OneValueValid = true;
					}
				}
				if (NextUtc < this.UtcConfigRange.Start || NextUtc > this.UtcConfigRange.End)
				{
					return;
				}
				Valid = OneValueValid;
			}
			else
			{
				// A device with its cursor at -1 also returns with Valid false and both values 0.
				if (NextUtc < this.UtcConfigRange.Start || NextUtc > this.UtcConfigRange.End || currentutcindex < 0)
				{
					return;
				}

				DataRow row = Table.Rows[lastndIndex];
				MaxValue = (double) row[IndexValue];
				MinValue = MaxValue;
				for (int indx = lastndIndex; indx <= this.currentutcindex + 3; indx++)
				{
					row = Table.Rows[indx];
					double value = (double)row[IndexValue];
					if (value > MaxValue)
					{
						MaxValue = value;
					}
					if (value < MinValue)
					{
						MinValue = value;
					}
				}
				Valid = true;
			}
		}

		public void GetNextDiffMinMaxValue(DateTime NextUtc, DataTable Table,
			ref double MinValue, ref double MaxValue, ref bool Valid, bool GetMaxValue, ref bool DataInterrupted, TimeSpan dataInterval)
		{
			// Parent range minus the summed sibling ranges, reordered so MinValue is not above
			// MaxValue. Example: parent 8–12, siblings 2–5 give max 12-5=7 and min 8-2=6.
			Valid = false;
			int lastndIndex = currentutcindex;
			if (currentutcindex > 0)
			{
				lastndIndex = currentutcindex + 4;
			}
			if (lastndIndex < 0)
			{
				lastndIndex = 0;
			}
			bool OneParentValid = false;
			double ParentMin = 0.0;
			double ParentMax = 0.0;
			GetNextUtcIndex(NextUtc, Table);
			// Without a valid parent range there is nothing to subtract from, so MinValue and
			// MaxValue are left as the caller passed them.
			ParentNode.GetNextRangeValue(NextUtc, Table, ref ParentMin, ref ParentMax, ref OneParentValid, GetMaxValue, ref DataInterrupted, dataInterval);
			if (!OneParentValid)
            {
				Valid = false;
				return;
            }
			MinValue = 0.0;
			MaxValue = 0.0;
			bool OneValueValid = false;
			if (this.DeviceType == DeviceTypeEnum.NONE)
			{
				double Mini = 0.0;
				double Maxi = 0.0;
				foreach (MeasNode node in ParentNode.ChildNodes)
				{
					if (node != this)
					{
						bool localvalid = false;
						node.GetNextRangeValue(NextUtc, Table, ref Mini, ref Maxi, ref localvalid, GetMaxValue, ref DataInterrupted, dataInterval);
						if (localvalid)
						{
							MinValue += Mini;
							MaxValue += Maxi;
							OneValueValid = true;
						}
					}
				}
				if (NextUtc < this.UtcConfigRange.Start || NextUtc > this.UtcConfigRange.End)
				{
					return;
				}
			}
			if (NextUtc < this.UtcConfigRange.Start || NextUtc > this.UtcConfigRange.End)
			{
				return;
			}
			// Max is subtracted from max and min from min, then the two are swapped if needed.
			double max = ParentMax - MaxValue;
			double min = ParentMin - MinValue;
			if (max > min)
            {
				MaxValue = max;
				MinValue = min;
            }
			else
            {
				MaxValue = min;
				MinValue = max;
            }
			Valid = OneValueValid;
		}


		/// <summary>
		/// Get current data utc index
		/// </summary>
		/// <param name="CurrentUtc"></param>
		/// <param name="Table"></param>
		/// <returns></returns>
		public int GetNextUtcIndex(DateTime CurrentUtc, DataTable Table)
		{
			// Moves the cursor forward to the last window row whose UTC is at or before
			// CurrentUtc. It never moves back, and -1 stays until a reset.
			if (currentutcindex < 0)
			{
				return currentutcindex;
			}

			int indexEnd = this.StartIndexInTable+NumValues;

			// Once the cursor has passed the window it becomes -1, which the GetNext* callers read
			// as no more data.
			if (currentutcindex >= indexEnd)
			{
				currentutcindex = -1;
				return currentutcindex;
			}

			// Example: rows 00:00, 00:10, 00:20 with the cursor at 0 and CurrentUtc 00:15 stop at
			// row 1, because row 2 is later.
			for (int indx = currentutcindex; indx < indexEnd-1; indx++)
			{
				DataRow row = Table.Rows[indx];
				DateTime utc = (DateTime)row[MeasNode.IndexUtc];
				if (utc == CurrentUtc)
				{
					currentutcindex = indx;
					return currentutcindex;
				}
				row = Table.Rows[indx+1];
				utc = (DateTime)row[MeasNode.IndexUtc];
				// A later next row means the current row is the closest one at or before
				// CurrentUtc; the cursor moves only if that row is ahead of it.
				if (utc > CurrentUtc)
				{
					if (indx > currentutcindex)
					{
						if (indx >= indexEnd)
						{
							currentutcindex = -1;
							return currentutcindex;
						}
						else
						{
							currentutcindex = indx;
						}
					}
					return currentutcindex;
				}
			}
			// When no later row is found in the window, the cursor is left unchanged and 0 is
			// returned instead of it.
			return 0;
		}

		public DateTime GetUTC(int Index, DataTable Table)
		{
			DateTime utc;
			// A group uses only its first child's time, and returns 1970 if it has no children.
			if (DeviceType == DeviceTypeEnum.NONE)
			{
				foreach (MeasNode node in ChildNodes)
				{
					utc = node.GetUTC(Index, Table);
					return utc;
				}
				return TimeZoneClass.DateTime1970;
			}
			else
			{
				DataRow row = Table.Rows[this.StartIndexInTable+Index];
				return (DateTime)row[MeasNode.IndexUtc];
			}
		}

		public string GetUnit(int RelativeIndex, DataTable Table)
		{
			string unit;

			// A group takes the unit of its first child, or empty with no children. A device reads
			// the unit column at StartIndexInTable + RelativeIndex.
			if (DeviceType == DeviceTypeEnum.NONE && ChildNodes != null)
			{
				foreach (MeasNode node in ChildNodes)
				{
					unit = node.GetUnit(RelativeIndex, Table);
					return unit;
				}
				return string.Empty;
			}
			else
			{
				DataRow row = Table.Rows[this.StartIndexInTable+RelativeIndex];
				return row[MeasNode.IndexUnit].ToString();
			}
		}

		/// <summary>
		/// Create Meter Root Node
		/// </summary>
		/// <param name="GroupTable"></param>
		/// <param name="MeasType"></param>
		/// <returns></returns>
		public static MeasNode CreateMeterRoot(MeasGroupSet.ValueTreeDataTable GroupTable, Type MeasType)
		{
			// Builds the whole tree under a root with RowID -1 and subtype DEVICE, then propagates
			// MINMAX subtypes and group configuration ranges.
			MeasNode root = CreateRoot(typeof(MeasNode), ParameterGroupEnum.DEVICE);
			MeasNode newNode = null;
			foreach (MeasGroupSet.ValueTreeRow groupRow in GroupTable)
			{
				// Top-level rows are those whose ParentID equals the root's -1.
				if (groupRow.ParentID == root.RowID)
				{
					DeviceTypeEnum deviceType = (DeviceTypeEnum)groupRow.DeviceID;
					newNode = newRowNode(groupRow);
					newNode.ParentNode = root;
					CreateNodes(newNode, groupRow, GroupTable, MeasType);
					root.ChildNodes.Add(newNode);
				}
			}
			// Subtypes are set first; the configuration pass needs only the finished tree, not the
			// subtypes.
			UpdateMinMaxTypes(root);
			UpdateParentConfigRange(root);
			return root;
		}
		
		/// <summary>
		/// Update dataset table row to match current node
		/// </summary>
		/// <param name="Row"></param>
		public void UpdateRow(MeasGroupSet.ValueTreeRow Row)
		{
			// Writes every persisted field back into a row; newRowNode reads the same columns.
			Row.ID = this.RowID;
            Row.DeviceID = (int)DeviceType;
			Row.UniqueID = (int)this.UniqueId;
			Row.Description = Description;
			Row.MeasType = (int)measvaluetype.MeasuredQuantityType.MeasuredQuantityCode;
			Row.Report = Report;
			Row.DeviceDescription = DeviceDescription;
			Row.ConfigStart = UtcConfigRange.Start;
			Row.ConfigEnd = UtcConfigRange.End;
			Row.ConfigIndex = UtcConfigRange.Index;
			// Stored in seconds so newRowNode can turn it back into ticks; 15 minutes is stored as
			// 900.
			Row.LoggerInterval = LoggerInterval.TotalSeconds;
            
			// A parentless node writes 0. Top-level nodes write the root's RowID, -1, which
			// CreateMeterRoot matches when reloading.
			if (ParentNode == null)
			{
				Row.ParentID = 0;
			}
			else
			{
				Row.ParentID = ParentNode.RowID;
			}

            Row.ParamType = (int)SubType;
		}

		public void UpdateRowInTable(MeasGroupSet.ValueTreeDataTable Table)
		{
			// Linear search by ID; when no row matches, the table is left unchanged.
			foreach (MeasGroupSet.ValueTreeRow row in Table.Rows)
			{
				if (row.ID == this.RowID)
				{
					this.UpdateRow(row);
					break;
				}
			}
		}

		public static void UpdateAllRowsInTable(MeasNode Root, MeasGroupSet.ValueTreeDataTable Table)
		{
			// The root normally has RowID -1, and with no row of that ID the root writes nothing.
			foreach (MeasNode node in Root.GetNextNode())
			{
				node.UpdateRowInTable(Table);
			}
		}

		/// <summary>
		/// Add a new row corresponding to this node to the dataset table
		/// </summary>
		/// <param name="Table"></param>
		public void AddRowToTable(MeasGroupSet.ValueTreeDataTable Table)
		{
			// The row is filled before Rows.Add, so it enters the table complete.
			MeasGroupSet.ValueTreeRow row = (MeasGroupSet.ValueTreeRow)Table.NewRow();
			UpdateRow(row);
			Table.Rows.Add(row);
		}
		
		public static bool IsTableValid(MeasGroupSet.ValueTreeDataTable GroupTable, Type MeasType)
		{
			// Builds a fresh tree from the table and requires every top-level node to pass
			// IsMeasNodeValid.
			List<MeasNode> nodelist = new List<MeasNode>();
			MeasNode measureNodes = CreateMeterRoot(GroupTable, MeasType);
			foreach (MeasNode node in measureNodes.ChildNodes)
			{
				nodelist.Add(node);
				if (!node.IsMeasNodeValid())
				{
					return false;
				}
			}
			return true;
		}

		public TreeNode CreateTreeNode()
		{
			// Mirrors this node and its subtree into TreeNodes, with Tag pointing back to the
			// MeasNode, the text from ToString and a red background when not available.
			TreeNode node = new TreeNode();
			node.ImageIndex = (int)DeviceType;
			int selectIndx = (int)DeviceType;
			// Device types with a positive enum value use their value + 2 as image index. Group
			// nodes pick 0, 1 or 2 by their children and parent.
			if (selectIndx > 0)
			{
				selectIndx += 2;
			}
			else if (DeviceType == DeviceTypeEnum.NONE)
			{
				// A group leaf under a device parent that has device children gets image 2; a
				// group leaf under a group parent gets 0.
				if (ChildNodes.Count == 0)
				{
					if (ParentNode.DeviceType == DeviceTypeEnum.NONE)
					{
						selectIndx = 0;
					}
					else
					{
						int num = 0;
						foreach (MeasNode mn in ParentNode.ChildNodes)
						{
							if (mn.devicetype != DeviceTypeEnum.NONE)
							{
								num++;
							}
						}
						if (num > 0)
						{
							selectIndx = 2;
						}
						else
						{
							selectIndx = 0;
						}
					}
				}
				else
				{
					selectIndx = 1;
				}
				// A group leaf directly under the node named "Root" always gets image 0.
				if (ParentNode.Description == "Root" && ChildNodes.Count == 0)
				{
					selectIndx = 0;
				}
			}
			node.SelectedImageIndex = selectIndx;
			node.ImageIndex = selectIndx;
			node.Tag = this;
			node.Text = this.ToString();
			if (available)
            {
				node.BackColor = System.Drawing.Color.White;
            }
			else
            {
				node.BackColor = System.Drawing.Color.Red;
			}
			foreach (MeasNode child in ChildNodes)
			{
				TreeNode treenode = child.CreateTreeNode();
				node.Nodes.Add(treenode);
			}
			return node;
		}

		/// <summary>
		/// create treenodes
		/// </summary>
		/// <param name="tree"></param>
		public TreeNode CreateTreeNodes(TreeView tree, MeasNode currentMeterNode)
		{
			// Replaces the tree contents with one TreeNode per child of this node; the node itself
			// is not shown.
			TreeNode current = null;
			tree.Nodes.Clear();
			foreach (MeasNode child in ChildNodes)
			{
				TreeNode node = child.CreateTreeNode();
				if (child.available)
                {
					node.BackColor = System.Drawing.Color.White;
                }
                else
                {
					node.BackColor = System.Drawing.Color.Red;
				}
				tree.Nodes.Add(node);
			}
			// Selects the TreeNode whose MeasNode has the same RowID as currentMeterNode,
			// otherwise the first node; null when the tree is empty or no RowID matches.
			if (currentMeterNode != null)
			{
				current = currentMeterNode.GetCurrentTreeNode(tree.Nodes);
			}
			else if (tree.Nodes.Count > 0)
			{
				current = tree.Nodes[0];
			}
			return current;
		}

		/// <summary>
		/// Get Current node
		/// </summary>
		/// <param name="TreeNodes"></param>
		/// <returns></returns>
		public TreeNode GetCurrentTreeNode(TreeNodeCollection TreeNodes)
		{
			// Depth-first search through the Tag references, matching on RowID rather than object
			// identity.
			foreach (TreeNode Node in TreeNodes)
			{
				MeasNode node = (MeasNode) Node.Tag;
				if (node.RowID == this.RowID)
				{
					return Node;
				}
				TreeNode Current = GetCurrentTreeNode(Node.Nodes);
				if (Current != null)
				{
					return Current;
				}
			}
			return null;
		}

		public bool SubTypeDataAvailable(DataBase database)
		{
			// Returns true when ReadMinDateTime completes and false when it throws; the value it
			// returns is ignored.
			try
			{
				TableInfo ti = new TableInfo();
				ti.DeviceType = this.devicetype;
				ti.ParameterType = DatenTypeEnum.LOG;
				ti.DeviceSpecific = this.SubType;
				ti.Identification = this.UniqueId;
				ti.Name = "LoggerData";
				database.ReadMinDateTime(ti);
	
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}

		public void UpdateConfigRange(DataBase database)
		{
			// Group nodes have no configuration table of their own and keep their range.
			if (devicetype == DeviceTypeEnum.NONE)
			{
				return;
			}
			try
			{
				TableInfo ti = new TableInfo();
				ti.DeviceType = this.devicetype;
				ti.ParameterType = DatenTypeEnum.CFG;
				ti.DeviceSpecific = this.SubType;
				ti.Identification = this.UniqueId;
				ti.Name = "LoggerData";
				DateTimeRange timespan = new DateTimeRange();
				// When ContainsZero is true the database is not queried and the range is built
				// from a default DateTimeRange.
				if (!ti.ContainsZero())
				{
					timespan = MeasDataBase.GetConfigTimeRange(ti, database, this.UtcConfigRange.Index);
				}
				UtcConfigRange = new ConfigRange(UtcConfigRange.Index, timespan);
			}
			catch (Exception e)
			{
				UtcConfigRange.Reset();
				throw(e);
			}
			
		}

		public static void UpdateAllConfigRanges(MeasNode Root, DataBase database)
		{
			// An exception from one node stops the walk, and nodes not yet reached keep their old
			// ranges.
			foreach (MeasNode node in Root.GetNextNode())
			{
				node.UpdateConfigRange(database);
			}
		}

		public static bool IsMeter(MeasNode Root)
		{
			// Root is excluded because CreateMeterRoot gives the root itself the DEVICE subtype,
			// which would make every such tree count as a meter.
			foreach (MeasNode node in Root.GetNextNode())
			{
				if (node != Root && node.measvaluetype.SubType == ParameterGroupEnum.DEVICE)
				{
					return true;
				}
			}
			return false;
		}

		public static bool IsDescriptionUnique(MeasNode Root)
		{
			int count;
			// Every node is compared against the whole tree, so the cost grows with the square of
			// the node count.
			foreach (MeasNode node in Root.GetNextNode())
			{
				count = Root.GetNumOfIdenticalDescriptions(node);
				if (count > 0)
				{
					return false;
				}
			}
			return true;
		}

		public static int GetNodeCount(MeasNode Root)
		{
			// Counts the root as well, so a root with two leaves gives 3.
			int count = 1;
			foreach (MeasNode node in Root.ChildNodes)
			{
				count += GetNodeCount(node);
			}
			return count;
		}

		public static MeasNode CreateRoot(Type NodeType, ParameterGroupEnum SubType)
		{
			// RowID -1 is the ParentID of top-level rows, and the description "Root" is what
			// CreateTreeNode checks for.
			MeasNode node = new MeasNode(SubType);
			node.RowID = -1;
			node.Description = "Root";
			return node;
		}

		/// <summary>
		/// Get number of columns for row output
		/// </summary>
		/// <param name="Root"></param>
		/// <param name="ContentType"></param>
		/// <returns></returns>
		public static int GetNumberOfColumns(MeasNode Root, ContentType ContentType)
		{
			// Must apply the same filters as GetColumnNames. Example: MINMAX "P" with both Report
			// flags set and MEAS "Q" under VALUES gives 2 ("P Max" and "P Min"); Q is skipped.
			int numColumns = 0;
			MeasNode lastNode = null;

			foreach (MeasNode forallnodes in Root.GetNextNodeWithDifferentDescription())
			{
				if (forallnodes != Root)
				{
					switch (forallnodes.MeasValueType.SubType)
					{
						case ParameterGroupEnum.EVENTS:
						case ParameterGroupEnum.MEAS:
							if (ContentType == ContentType.VALUES)
							{
								continue;
							}
							break;
						default:
							if (ContentType == ContentType.EVENTS)
							{
								continue;
							}
							break;
					}
					// A MINMAX node is dropped only when neither its Max series nor its twin's Min
					// series is reported.
					if (forallnodes.MeasValueType.SubType == ParameterGroupEnum.MINMAX)
					{
						if (!forallnodes.Report && !forallnodes.MinMaxChild.Report)
						{
							continue;
						}
					}
					else if (!forallnodes.Report)
					{
						continue;
					}
					// A node with the same description as the last counted node adds no column,
					// matching the collapsing in GetNextNodeWithDifferentDescription.
					if (lastNode == null || lastNode.Description != forallnodes.Description)
					{
						if (forallnodes.MeasValueType.SubType == ParameterGroupEnum.MINMAX)
						{
							if (forallnodes.Report)
							{
								numColumns++;
							}
							if (forallnodes.MinMaxChild.Report)
							{
								numColumns++;
							}
						}
						else
						{
							numColumns++;
						}
						lastNode = forallnodes;
					}
				}
			}
			return numColumns;
		}

		public static List<string> GetColumnNames(MeasNode Root, ContentType ContentType)
		{
			// The count is used only to pad the name list with single-space names if fewer names
			// than columns were produced.
			int numColumns = GetNumberOfColumns(Root, ContentType);
			List<string> columnNames = new List<string>();

			MeasNode lastNode = null;
			foreach (MeasNode forallnodes in Root.GetNextNodeWithDifferentDescription())
			{
				if (forallnodes != Root)
				{
					switch (forallnodes.MeasValueType.SubType)
					{
						case ParameterGroupEnum.EVENTS:
						case ParameterGroupEnum.MEAS:
							if (ContentType == ContentType.VALUES)
							{
								continue;
							}
							break;

						case ParameterGroupEnum.MINMAX:
							if (ContentType == ContentType.EVENTS)
							{
								continue;
							}
							if (!forallnodes.Report && !forallnodes.MinMaxChild.Report)
							{
								continue;
							}
							break;

						default:
							if (ContentType == ContentType.EVENTS)
							{
								continue;
							}
							if (!forallnodes.Report)
							{
								continue;
							}
							break;
					}
					if (lastNode == null || lastNode.Description != forallnodes.Description)
					{
						if (forallnodes.MeasValueType.SubType == ParameterGroupEnum.MINMAX)
						{
							if (forallnodes.Report)
							{
								columnNames.Add(forallnodes.Description + " Max");
							}
							if (forallnodes.MinMaxChild.Report)
							{
								columnNames.Add(forallnodes.Description + " Min");
							}
						}
						else
						{
							columnNames.Add(forallnodes.Description);
						}
						lastNode = forallnodes;
					}
				}
			}
			// Padding keeps the list at least as long as GetNumberOfColumns reports.
			for (int i = columnNames.Count; i < numColumns; i++)
			{
				string str = " ";
				columnNames.Add(str);
			}
			return columnNames;
		}

		public static ConfigRange GetMinMaxRange(MeasNode Root)
		{
			// The start values are inverted (start 3000, end 1970), so the first enabled range
			// replaces both ends.
			ConfigRange result = new ConfigRange(0, new DateTime(3000,1,1), TimeZoneClass.DateTime1970);
			foreach (MeasNode node in Root.GetNextNode())
			{
				if (node != Root &&  node.UtcConfigRange.Enabled)
				{
					if (node.UtcConfigRange.Start < result.Start)
					{
						result.Start = node.UtcConfigRange.Start;
					}
					if (node.UtcConfigRange.End > result.End)
					{
						result.End = node.UtcConfigRange.End;
					}
				}
			}
			// No enabled range leaves the bounds inverted, and the result falls back to 1970 until
			// now.
			if (result.Start >= result.End)
			{
				result = new ConfigRange(0, TimeZoneClass.DateTime1970, DateTime.Now);
			}
			return result;
		}

        public static void UpdateMinMaxTypes(MeasNode Root)
        {
            // A MINMAX node below Root sets its parent and its direct group children to MINMAX
            // too.
            foreach (MeasNode node in Root.GetNextNode())
            {
                if (node.SubType == ParameterGroupEnum.MINMAX)
                {
                    if (node != Root)
                    {
                        // Parents come later in the post-order walk, so a promoted parent promotes
                        // its own parent in turn, up to and including Root.
                        node.ParentNode.SubType = ParameterGroupEnum.MINMAX;
                        // These group children were already visited earlier in the walk, so their
                        // own children are not promoted by this pass.
                        foreach (MeasNode child in node.ChildNodes)
                        {
                            if (child.devicetype == DeviceTypeEnum.NONE)
                            {
                                child.SubType = ParameterGroupEnum.MINMAX;
                            }
                        }
                    }
                }
            }
        }

		public static void UpdateParentConfigRange(MeasNode Root)
		{
			// parentRange is created once and carried through the whole walk. Each node's range is
			// applied to it through UpdateDestinationConfigRange, and the result is handed to that
			// node's group parent.
			ConfigRange parentRange = new ConfigRange(0, new DateTime(3000,1,1), TimeZoneClass.DateTime1970);
			foreach(MeasNode node in Root.GetNextNode())
			{
				if (node.ParentNode != null)
				{
					if (node.ParentNode.devicetype == DeviceTypeEnum.NONE)
					{
						node.UtcConfigRange.UpdateDestinationConfigRange(ref parentRange);
						node.ParentNode.UtcConfigRange = parentRange;
					}
				}
			}
			// Second pass: every group node with a parent takes over its parent's range. Child
			// groups therefore use the ranges set in the first pass.
			foreach(MeasNode node in Root.GetNextNode())
			{
				if (node.ParentNode != null)
				{
					if (node.devicetype == DeviceTypeEnum.NONE)
					{
						node.UtcConfigRange = node.ParentNode.UtcConfigRange;
					}
				}
			}
		}
	}
}
