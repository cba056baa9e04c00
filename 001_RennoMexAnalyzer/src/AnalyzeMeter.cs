/*
 * Reads logged device values into a long table with one row per description and timestamp, derives
 * extra series from a MeasNode tree, and reshapes the result for display. ReadMatrixTable chooses
 * columns per node sub type, runs one matrix or overview query, appends sum and difference rows,
 * can turn values into step-to-step changes, and then removes rows of unreported nodes.
 * ConvertMatrixToTable and ConvertMatrixToMinMaxTable walk that table at a fixed step and spread
 * it into parallel columns. ScaleLoggerTable uses the factors GetScaleFactors derives from the
 * MaxValues rows that GetMinMaxTable fills, so those three run in that order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using RennoMex.Cam;
using RennoMex.CommonLib;
using RennoMex.Data;
using RennoMex.Device;
using RennoMex.FenneVan;

namespace RennoMex.Analyzer
{
    /// <summary>
    /// All members are static. MatrixParameters is the only state held between calls; everything
    /// else passes through the MeasNode objects, whose StartIndexInTable, NumValues and UTC cursors
    /// are set by one step and read by the next, so the order of calls inside ReadMatrixTable
    /// matters.
    /// </summary>
    public class AnalyzeMeter
    {
        /// <summary>
        /// One instance shared by every caller. The two-argument GetMatrixParameters clears and
        /// refills it and GetIndexOfName searches it, so each refill replaces the previous results.
        /// </summary>
        private static MatrixTableParameters MatrixParameters = new MatrixTableParameters();

        /// <summary>
        /// Describes how the rows of a LoggerValues table group into per-description series. The
        /// four lists are parallel: entry i of each refers to the i-th distinct description, in the
        /// order it first appears in the table.
        /// </summary>
        public class MatrixTableParameters
        {
            /// <summary>
            /// A description's position in this list is the index used for StartIndex, EndIndex and
            /// OffsetIndex.
            /// </summary>
            public List<string> ColumnNames = new List<string>();
            /// <summary>
            /// StartIndex holds each description's first row and EndIndex its latest row seen; rows
            /// of other descriptions that lie between them are not excluded from the range.
            /// </summary>
            public List<int> StartIndex = new List<int>();
            public List<int> EndIndex = new List<int>();
            /// <summary>
            /// Number of whole DeltaTime steps from the reference series' start to this series'
            /// first row, truncated toward zero.
            /// </summary>
            public List<int> OffsetIndex = new List<int>();
            /// <summary>
            /// Earliest UTC found in the table, truncated with the chosen TimeSpanType at the end
            /// of GetMatrixParameters.
            /// </summary>
            public DateTime MinDateTimeOfMatrix;
            /// <summary>
            /// Largest distance in rows between a description's first row and any later row of it,
            /// so a contiguous series of n rows contributes n - 1 and a single row contributes
            /// nothing.
            /// </summary>
            public int MaxRows = 0;
            /// <summary>
            /// Time between samples of the series with the longest time span, derived in
            /// GetMatrixParameters.
            /// </summary>
            public TimeSpan DeltaTime;
            public DateTime EndTime;
        }

        /// <summary>
        /// Returns the position of Name in the shared ColumnNames list, or -1 when the name has not
        /// been seen since the last refill.
        /// </summary>
        private static int GetIndexOfName(string Name)
        {
            int index = -1;
            index = MatrixParameters.ColumnNames.IndexOf(Name);
            return index;
        }

        /// <summary>
        /// Deletes the MinValues and MaxValues rows belonging to one node when that node is not
        /// reported. Matching is by exact description text: FullDescription for the node itself,
        /// and Description plus " Min" for its MINMAX child.
        /// </summary>
        private static void RemoveUnusedMinMaxValues(MeasNode Node, MeasGroupSet.MinValuesDataTable MinTable, MeasGroupSet.MaxValuesDataTable MaxTable)
        {
            // Walks from the last row down so that a deletion cannot shift a row that has not yet
            // been visited. The same index is used for both tables, which GetMinMaxTable fills in
            // pairs through AddMinMaxToTable.
            for (int i = MinTable.Rows.Count - 1; i >= 0; i--)
            {
                MeasGroupSet.MinValuesRow minRow = (MeasGroupSet.MinValuesRow)MinTable.Rows[i];
                if (minRow.Description == Node.FullDescription && !Node.Report)
                {
                    MinTable.Rows[i].Delete();
                }
                MeasGroupSet.MaxValuesRow maxRow = (MeasGroupSet.MaxValuesRow)MaxTable.Rows[i];
                if (maxRow.Description == Node.FullDescription && !Node.Report)
                {
                    MaxTable.Rows[i].Delete();
                }
            }

            // A MINMAX node carries its minimum series as MinMaxChild, which has its own Report
            // flag, so those rows are removed in a separate pass.
            if (Node.MeasValueType.SubType == ParameterGroupEnum.MINMAX)
            {
                MeasNode childNode = Node.MinMaxChild;
                for (int i = MinTable.Rows.Count - 1; i >= 0; i--)
                {
                    MeasGroupSet.MinValuesRow minRow = (MeasGroupSet.MinValuesRow)MinTable.Rows[i];
                    if (minRow.Description == childNode.Description + " Min" && !childNode.Report)
                    {
                        MinTable.Rows[i].Delete();
                    }
                    MeasGroupSet.MaxValuesRow maxRow = (MeasGroupSet.MaxValuesRow)MaxTable.Rows[i];
                    if (maxRow.Description == childNode.Description + " Min" && !childNode.Report)
                    {
                        MaxTable.Rows[i].Delete();
                    }
                }
            }
        }

        /// <summary>
        /// Applies the per-node removal to each node that Root.GetNextNodeWithDifferentDescription
        /// yields. GetMinMaxTable calls this as its last step, so extremes of hidden series are
        /// dropped only after all extremes were collected.
        /// </summary>
        public static void RemoveUnusedMinMaxValues(MeasGroupSet ds, MeasNode Root)
        {
            MeasGroupSet.MinValuesDataTable minTable = ds.MinValues;
            MeasGroupSet.MaxValuesDataTable maxTable = ds.MaxValues;

            // Root is excluded; only nodes below it are checked.
            foreach (MeasNode nextNode in Root.GetNextNodeWithDifferentDescription())
            {
                if (nextNode != Root)
                {
                    RemoveUnusedMinMaxValues(nextNode, minTable, maxTable);
                }
            }
        }

        /// <summary>
        /// Scans a LoggerValues table once to find each description's row range, then takes the
        /// series with the longest time span as reference for the sample step and for every series'
        /// start offset. Results go only into MatrixParameters. The step treats the reference
        /// series' rows as evenly spaced in time.
        /// </summary>
        private static void GetMatrixParameters(MeasGroupSet.LoggerValuesDataTable MatrixTable, TimeSpanType trncMode)
        {
            // Resetting first keeps ranges from an earlier table out of this one.
            MatrixParameters.MaxRows = 0;
            // Starting at the current time means only earlier timestamps can lower the minimum.
            MatrixParameters.MinDateTimeOfMatrix = DateTime.Now;
            MatrixParameters.ColumnNames.Clear();
            MatrixParameters.StartIndex.Clear();
            MatrixParameters.EndIndex.Clear();
            MatrixParameters.OffsetIndex.Clear();

            for (int row = 0; row < MatrixTable.Rows.Count; row++)
            {
                MeasGroupSet.LoggerValuesRow loggerRow = (MeasGroupSet.LoggerValuesRow)MatrixTable.Rows[row];
                string description = loggerRow.Description;
                DateTime utc = loggerRow.UTC;
                if (utc < MatrixParameters.MinDateTimeOfMatrix)
                {
                    MatrixParameters.MinDateTimeOfMatrix = utc;
                }
                int index = GetIndexOfName(description);
                // Known description: extend its range to this row and keep the largest distance
                // from its first row. Example: a series that starts at row 10 and is seen again at
                // row 25 gives 15, which raises MaxRows if larger.
                if (index >= 0)
                {
                    MatrixParameters.EndIndex[index] = row;
                    int rowCount = row - MatrixParameters.StartIndex[index];
                    if (rowCount > MatrixParameters.MaxRows)
                    {
                        MatrixParameters.MaxRows = rowCount;
                    }
                }
                else
                {
                    // First appearance: the series starts and ends at this row, and its offset is
                    // filled in after the reference series is known.
                    MatrixParameters.ColumnNames.Add(description);
                    MatrixParameters.StartIndex.Add(row);
                    MatrixParameters.EndIndex.Add(row);
                    MatrixParameters.OffsetIndex.Add(0);
                }
            }

            DateTime StartTime = DateTime.Now;
            DateTime EndTime = DateTime.Now;
            int lowestNode = -1;

            // Selects the series whose first and last rows lie furthest apart in time; StartTime
            // and EndTime become that series' bounds and lowestNode its index.
            for (int i = 0; i < MatrixParameters.StartIndex.Count; i++)
            {
                int startIndex = MatrixParameters.StartIndex[i];
                int endIndex = MatrixParameters.EndIndex[i];

                MeasGroupSet.LoggerValuesRow startRow = (MeasGroupSet.LoggerValuesRow)MatrixTable.Rows[startIndex];
                MeasGroupSet.LoggerValuesRow endRow = (MeasGroupSet.LoggerValuesRow)MatrixTable.Rows[endIndex];

                TimeSpan fullDelta = endRow.UTC.Subtract(startRow.UTC);

                if (i == 0)
                {
                    StartTime = startRow.UTC;
                    EndTime = endRow.UTC;
                    lowestNode = 0;
                }
                else
                {
                    TimeSpan LastDelta = EndTime.Subtract(StartTime);
                    // Only a strictly longer span replaces the reference, so on equal spans the
                    // earlier description stays.
                    if (LastDelta < fullDelta)
                    {
                        StartTime = startRow.UTC;
                        EndTime = endRow.UTC;
                        lowestNode = i;
                    }
                }
            }

            TimeSpan totalDelta = EndTime.Subtract(StartTime);
            // The step is the reference span divided by its row distance. Example: rows 10 to 20
            // spanning 10 minutes give 10 intervals and a step of 1 minute.
            long numIntervals = MatrixParameters.EndIndex[lowestNode] - MatrixParameters.StartIndex[lowestNode];
            long intervals = totalDelta.Ticks / numIntervals;
            MatrixParameters.DeltaTime = new TimeSpan(intervals);

            for (int i = 0; i < MatrixParameters.StartIndex.Count; i++)
            {
                int startIndex = MatrixParameters.StartIndex[i];
                int endIndex = MatrixParameters.EndIndex[i];

                MeasGroupSet.LoggerValuesRow startRow = (MeasGroupSet.LoggerValuesRow)MatrixTable.Rows[startIndex];
                MeasGroupSet.LoggerValuesRow endRow = (MeasGroupSet.LoggerValuesRow)MatrixTable.Rows[endIndex];

                // Offset counts whole steps from the reference start to this series' first row.
                // Example: with a 1 minute step, a series starting 3.5 minutes later gets 3; one
                // starting earlier gets a negative value, truncated toward zero.
                double deltaSecs = startRow.UTC.Subtract(StartTime).TotalSeconds;
                double offset = deltaSecs / MatrixParameters.DeltaTime.TotalSeconds;
                MatrixParameters.OffsetIndex[i] = (int)offset;
            }

            // Only the overall minimum is truncated; StartTime, the offsets and the step stay
            // exact.
            MatrixParameters.MinDateTimeOfMatrix = EnhancedDateTime.Truncate(trncMode, MatrixParameters.MinDateTimeOfMatrix);
        }

        /// <summary>
        /// Finds which numbered value column of a device's logger table holds the quantity
        /// MeterTypeCode. Most cases fetch the configured quantities for the device, sub type and
        /// configuration and return the position of the matching code; callers turn this zero-based
        /// position into a one-based column suffix such as Meter1 or Value1. Every case without a
        /// match returns 0, so the first column is read.
        /// </summary>
        private static int GetParameterIndex(DeviceTypeEnum DeviceType,
            RennoMex.Data.DataBase database,
            uint MeterTypeCode, uint UniqueId,
            ParameterGroupEnum SubType,
            int ConfigIndex)
            
        {
            List<MeasValueInfo> ParamList = null;

            switch (DeviceType)
            {
                case DeviceTypeEnum.CAM:
                    {
                        Cam.CamMeasuredQuantityType.MeasuredQuantityCodeEnum measuredQuantityCodeEnum;
                        // The raw code is reinterpreted as the CAM quantity enum for the
                        // device-table lookup in the METERS case.
                        measuredQuantityCodeEnum = (Cam.CamMeasuredQuantityType.MeasuredQuantityCodeEnum)MeterTypeCode;
                        switch (SubType)
                        {
                            case ParameterGroupEnum.MEAN1:
                            case ParameterGroupEnum.MEAN2:
                                ParamList = RennoMex.Cam.DataBaseCam.GetAvailableMeanTypes(database, UniqueId, SubType, ConfigIndex);
                                break;
                            // For CAM meter readings the column index comes from DeviceTableCam by
                            // quantity code and is returned directly, without the list search
                            // below.
                            case ParameterGroupEnum.METERS:
                                {
                                    List<MeasValueInfo> AvailableTypes = DataBaseCam.GetAvailableEnergyTypes(database, UniqueId, ConfigIndex);
                                    int index = DeviceTableCam.GetMeterDataColumnIndex(measuredQuantityCodeEnum);
                                    return index;
                                }
                            case ParameterGroupEnum.MINMAX:
                                ParamList = RennoMex.Cam.DataBaseCam.GetAvailableMinMaxTypes(database, UniqueId, ConfigIndex);
                                break;
                            // Event and alarm series are not read from numbered value columns, so
                            // 0 is returned for them.
                            case ParameterGroupEnum.EVENTS:
                            case ParameterGroupEnum.ALARMS:
                                return 0;
                            
                        }
                    }
                    break;
                case DeviceTypeEnum.APLUS:
                    {
                        switch (SubType)
                        {
                            // MEAS leaves ParamList null and falls through to the 0 result below;
                            // device types other than CAM and APLUS do the same.
                            case ParameterGroupEnum.MEAS:
                                break;
                            case ParameterGroupEnum.MEAN1:
                            case ParameterGroupEnum.MEAN2:
                                ParamList = RennoMex.Aplus.DataBaseAplus.GetAvailableMeanTypes
                                    (database, UniqueId, SubType, ConfigIndex);
                                break;
                            case ParameterGroupEnum.METERS:
                                ParamList = RennoMex.Aplus.DataBaseAplus.GetAvailableEnergyTypes
                                    (database, UniqueId, ConfigIndex);
                                break;
                            case ParameterGroupEnum.MINMAX:
                                ParamList = RennoMex.Aplus.DataBaseAplus.GetAvailableMinMaxTypes(database,UniqueId, ConfigIndex);
                                break;
                            case ParameterGroupEnum.DISTURB:
                                ParamList = RennoMex.Aplus.DataBaseAplus.GetAvailableDisturbTypes(database, UniqueId, ConfigIndex);
                                break;
                            case ParameterGroupEnum.EVENTS:
                            case ParameterGroupEnum.ALARMS:
                                return 0;
                            }
                    }
                    break;
            }

            if (ParamList == null)
            {
                return 0;
            }

            // Example: configured codes 5, 7 and 9 with MeterTypeCode 7 give 1, so callers read
            // column Meter2 or Value2. No match returns 0, the same result as a match at the first
            // position.
            for (int index = 0; index < ParamList.Count; index++)
            {
                if (ParamList[index].MeasuredQuantityType.MeasuredQuantityCode == MeterTypeCode)
                {
                    return index;
                }
            }

            return 0;
        }

        /// <summary>
        /// Removes from Table the rows of every node whose Report flag is off, matching
        /// FullDescription, and for MINMAX nodes the rows of an unreported MinMaxChild, matching
        /// Description plus " Min". Rows of reported series stay untouched.
        /// </summary>
        private static void ClearInvisibleNodes(MeasNode Root, DataTable Table)
        {
            foreach (MeasNode node in Root.GetNextNode())
            {
                if (!node.Report)
                {
                    // Reverse order keeps the indices of rows still to be checked stable while
                    // rows are deleted.
                    for (int i = Table.Rows.Count - 1; i >= 0; i--)
                    {
                        DataRow row = Table.Rows[i];
                        string description = row["Description"].ToString();
                        if (description == node.FullDescription)
                        {
                            Table.Rows[i].Delete();
                        }
                    }
                }
                // AcceptChanges commits the deletions so they leave the collection. Reading a
                // column of a row still in Deleted state throws, so without this the next node's
                // scan would fail on rows already deleted.
                Table.AcceptChanges();

                // The minimum series of a MINMAX node has its own Report flag and its own
                // description suffix, so it is cleared separately.
                if (node.MeasValueType.SubType == ParameterGroupEnum.MINMAX)
                {
                    MeasNode minMax = node.MinMaxChild;
                    if (!minMax.Report)
                    {
                        for (int i = Table.Rows.Count - 1; i >= 0; i--)
                        {
                            DataRow row = Table.Rows[i];
                            string description = row["Description"].ToString();
                            if (description == minMax.Description + " Min")
                            {
                                Table.Rows[i].Delete();
                            }
                        }
                        Table.AcceptChanges();
                    }
                }
            }

            Table.AcceptChanges();
        }

        /// <summary>
        /// Appends one computed row for Node at CurrentDateTime and keeps the node's bookkeeping in
        /// step. When the table's last row is not this node's, the appended row starts a new block:
        /// StartIndexInTable points at it and the counter and UTC cursor restart. For MINMAX nodes
        /// MaxValue selects FullDescription for the maximum or Description plus " Min" for the
        /// minimum.
        /// </summary>
        private static void AddNewNodeRow(DataTable Table,
            MeasNode Node, DateTime CurrentDateTime,
            double NodeValue, bool MaxValue)
        {
            // Reads the current last row, so Table must hold at least one row; the Calc methods
            // get here only after CalcTimeParameters has seen a non-empty table.
            int newRow = Table.Rows.Count - 1;
            DataRow CurrentRow = Table.Rows[newRow];
            // Column 0 holds the description. Consecutive calls for the same node see their own
            // previous row and keep extending one block.
            if (CurrentRow[0].ToString() != Node.Description)
            {
                Node.StartIndexInTable = newRow + 1;
                Node.ResetNodeUtcIndex();
                Node.NumValues = 0;
            }
            // NumValues counts the rows of the node's current block, one per append.
            Node.NumValues++;
            Node.SetUtcIndexToEnd();

            DataRow row = Table.NewRow();
            // Nodes other than MINMAX always use the short Description, whatever MaxValue says.
            if (Node.MeasValueType.SubType != ParameterGroupEnum.MINMAX)
            {
                row["Description"] = Node.Description;
            }
            else
            {
                if (MaxValue)
                {
                    row["Description"] = Node.FullDescription;
                }
                else
                {
                    row["Description"] = Node.Description + " Min";
                }
            }
            row["Value"] = NodeValue;
            row["Unit"] = Node.Unit;
            row["UTC"] = CurrentDateTime;
            Table.Rows.Add(row);
        }

        /// <summary>
        /// Derives the common time grid for computed series: DeltaUtc is the smallest step the node
        /// tree finds in Table, and MinUtc and MaxUtc are the tree's earliest and latest times
        /// truncated with that step. Returns false, so the caller skips its work, when Table is
        /// empty, when the truncated range is shorter than one step, or when the step is negative.
        /// </summary>
        private static bool CalcTimeParameters(MeasNode Root, DataTable Table,
            ref DateTime MinUtc, ref DateTime MaxUtc, ref TimeSpan DeltaUtc)
        {
            if (Table.Rows.Count == 0)
            {
                return false;
            }

            DeltaUtc = Root.GetMinDeltaTimeSpan(Table, false);

            // A zero step would make the callers' loops never advance, so one second is used
            // instead.
            if (DeltaUtc.Ticks == 0)
            {
                DeltaUtc = new TimeSpan(0, 0, 1);
            }
            Root.GetMaxNumRows();
            
            MinUtc = Root.GetMinUtc(Table);
            MaxUtc = Root.GetMaxUtc(Table);
            MinUtc = EnhancedDateTime.TruncateTimeSpan(MinUtc, DeltaUtc);
            MaxUtc = EnhancedDateTime.TruncateTimeSpan(MaxUtc, DeltaUtc);

            TimeSpan delta = MaxUtc - MinUtc;

            // If both ends truncate to the same instant the range is zero, which is shorter than
            // any positive step, and there is nothing to compute.
            if (delta < DeltaUtc)
            {
                return false;
            }

            if (DeltaUtc.Ticks == 0)
            {
                DeltaUtc = new TimeSpan(delta.Ticks / 500);
            }

            // A negative step would walk the callers' loops backward, so the grid is rejected.
            if (DeltaUtc.Ticks < 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds rows for nodes that are sums and not differences. Each such node is stepped over
        /// the common grid from CalcTimeParameters; at every point GetNextSumValue combines the
        /// source values found in Table, and the result is appended to the same Table through
        /// AddNewNodeRow. Because rows go into the table being read, each node's block follows all
        /// earlier rows.
        /// </summary>
        private static void CalcSum(MeasNode Root, DataTable Table, TimeSpan MinInterruptedDelta)
        {
            // Nothing to compute when the tree reports no interval.
            if (!Root.HasInterval())
            {
                return;
            }

            TimeSpan DeltaUtc = TimeSpan.MinValue;
            DateTime MinUtc = DateTime.MinValue;
            DateTime MaxUtc = DateTime.MinValue;
            if (!CalcTimeParameters(Root, Table, ref MinUtc, ref MaxUtc, ref DeltaUtc))
            {
                return;
            }

            DateTime CurrentDateTime = MinUtc;
            Root.ResetAllUtcIndex();

            // Root only groups the tree; each node below it is tested on its own. Nodes valid as
            // both sum and difference are left to CalcDifference.
            foreach (MeasNode node in Root.GetNextNode())
            {
                if (node != Root)
                {
                    if (node.IsValidSum())
                    {
                        if (!node.IsValidDifference())
                        {

                            // Each node starts again at the first grid point with its UTC cursors
                            // reset, so it reads its sources from the beginning.
                            CurrentDateTime = MinUtc;
                            node.ResetAllUtcIndex();
                            // Inclusive upper bound: the grid point equal to MaxUtc is also
                            // computed.
                            while (CurrentDateTime <= MaxUtc)
                            {
                                bool hasValues = false;
                                bool timeCalculationSuccessfull = true;
                                double NodeValue = node.GetNextSumValue(CurrentDateTime,
                                    Table, ref hasValues, ref timeCalculationSuccessfull, true, MinInterruptedDelta);
                                // A row is written only when sources supplied values and the time
                                // matching succeeded; otherwise the grid point is skipped and no
                                // placeholder row is added.
                                if (hasValues)
                                {
                                    if (timeCalculationSuccessfull)
                                    {
                                        AddNewNodeRow(Table, node, CurrentDateTime, NodeValue, true);
                                    }
                                }
                                CurrentDateTime += DeltaUtc;
                            }

                            // MINMAX sums get a second pass with the max flag cleared, producing
                            // the rows AddNewNodeRow labels with the " Min" suffix.
                            if (node.MeasValueType.SubType == ParameterGroupEnum.MINMAX)
                            {
                                CurrentDateTime = MinUtc;
                                node.ResetAllUtcIndex();
                                while (CurrentDateTime <= MaxUtc)
                                {
                                    bool hasValues = false;
                                    bool timeCalculationSuccessfull = true;
                                    double NodeValue = node.GetNextSumValue(CurrentDateTime,
                                        Table, ref hasValues, ref timeCalculationSuccessfull, false, MinInterruptedDelta);
                                    if (hasValues)
                                    {
                                        if (timeCalculationSuccessfull)
                                        {
                                            AddNewNodeRow(Table, node, CurrentDateTime, NodeValue, false);
                                        }
                                    }
                                    CurrentDateTime += DeltaUtc;
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Computes rows for nodes valid as differences on the same grid as CalcSum, using
        /// GetNextDiffValue and appending results to Table. Difference nodes are handled here even
        /// when they are also valid sums.
        /// </summary>
        private static void CalcDifference(MeasNode Root, DataTable Table, TimeSpan MinInterruptedDelta)
        {
            if (!Root.HasInterval())
            {
                return;
            }

            // A first pass over the tree skips the grid computation when no node needs a
            // difference.
            bool valid = false;
            foreach (MeasNode node in Root.GetNextNode())
            {
                if (node != Root)
                {
                    if (node.IsValidDifference())
                    {
                        valid = true;
                    }
                }
            }
            if (!valid)
            {
                return;
            }

            TimeSpan DeltaUtc = TimeSpan.MinValue;
            DateTime MinUtc = DateTime.MinValue;
            DateTime MaxUtc = DateTime.MinValue;
            if (!CalcTimeParameters(Root, Table, ref MinUtc, ref MaxUtc, ref DeltaUtc))
            {
                return;
            }

            DateTime CurrentDateTime = MinUtc;
            Root.ResetAllUtcIndex();

            // Each difference node's inner loop leaves CurrentDateTime at or past MaxUtc, and the
            // step added below then ends this loop, so its body runs once.
            while (CurrentDateTime < MaxUtc)
            {
                foreach (MeasNode node in Root.GetNextNode())
                {
                    if (node != Root)
                    {
                        if (node.IsValidDifference())
                        {
                            // Resets the cursors of the whole tree, not only this node, before the
                            // first pass.
                            Root.ResetAllUtcIndex();
                            CurrentDateTime = MinUtc;
                            // Exclusive upper bound, unlike CalcSum: this pass produces no row at
                            // MaxUtc itself.
                            while (CurrentDateTime < MaxUtc)
                            {
                                bool hasValues = false;
                                bool timeCalculationSuccessfull = true;
                                // The same flag goes to GetNextDiffValue and to AddNewNodeRow, so
                                // for a MINMAX node this first pass writes rows labelled with the
                                // " Min" suffix and the second pass below writes the
                                // FullDescription rows.
                                double NodeValue = node.GetNextDiffValue(CurrentDateTime,
                                    Table, ref hasValues, false, ref timeCalculationSuccessfull, MinInterruptedDelta);
                                if (hasValues)
                                {
                                    if (timeCalculationSuccessfull)
                                    {
                                        AddNewNodeRow(Table, node, CurrentDateTime, NodeValue, false);
                                    }
                                }
                                CurrentDateTime += DeltaUtc;
                            }

                            // The second MINMAX pass includes MaxUtc and resets only this node's
                            // cursors.
                            if (node.MeasValueType.SubType == ParameterGroupEnum.MINMAX)
                            {
                                CurrentDateTime = MinUtc;
                                node.ResetAllUtcIndex();
                                while (CurrentDateTime <= MaxUtc)
                                {
                                    bool hasValues = false;
                                    bool timeCalculationSuccessfull = true;
                                    double NodeValue = node.GetNextDiffValue(CurrentDateTime,
                                        Table, ref hasValues, true, ref timeCalculationSuccessfull, MinInterruptedDelta);
                                    if (hasValues)
                                    {
                                        if (timeCalculationSuccessfull)
                                        {
                                            AddNewNodeRow(Table, node, CurrentDateTime, NodeValue, true);
                                        }
                                    }
                                    CurrentDateTime += DeltaUtc;
                                }
                            }
                        }
                    }
                }

                CurrentDateTime += DeltaUtc;
            }
        }

        /// <summary>
        /// Overview variant of CalcSum for sum nodes that are not differences. Instead of the data
        /// grid it walks from StartDate in DeltaView steps up to MaxUtc; for each window
        /// GetNextSumMinMaxValue yields the lowest and highest value, and four rows at the same
        /// timestamp record the window as mid, min, max, mid. Example: min 2 and max 8 give rows 5,
        /// 2, 8, 5.
        /// </summary>
        private static void CalcSumOverview(MeasNode Root, DataTable Table, DateTime StartDate, TimeSpan DeltaView, TimeSpan MinInterruptedDelta)
        {
            if (!Root.HasInterval())
            {
                return;
            }

            // CalcTimeParameters still supplies MaxUtc and the empty or too-short checks; its
            // DeltaUtc is not used for stepping here.
            TimeSpan DeltaUtc = TimeSpan.MinValue;
            DateTime MinUtc = DateTime.MinValue;
            DateTime MaxUtc = DateTime.MinValue;
            if (!CalcTimeParameters(Root, Table, ref MinUtc, ref MaxUtc, ref DeltaUtc))
            {
                return;
            }

            DateTime CurrentDateTime = MinUtc;
            Root.ResetAllUtcIndex();

            foreach (MeasNode node in Root.GetNextNode())
            {
                if (node != Root)
                {
                    if (node.IsValidSum())
                    {
                        if (!node.IsValidDifference())
                        {
                            // Windows are aligned to the caller's StartDate rather than to the
                            // earliest data time.
                            CurrentDateTime = StartDate;
                            node.ResetAllUtcIndex();
                            for (; CurrentDateTime <= MaxUtc; CurrentDateTime += DeltaView)
                            {
                                double MinValue = 0;
                                double MaxValue = 0;
                                bool hasValues = false;
                                bool timeCalculationSuccessfull = true;
                                node.GetNextSumMinMaxValue(CurrentDateTime, 
                                    Table, ref MinValue, ref MaxValue, ref hasValues, true,
                                    ref timeCalculationSuccessfull, MinInterruptedDelta);
                                if (hasValues)
                                {
                                    if (timeCalculationSuccessfull)
                                    {
                                        double MidValue = (MinValue + MaxValue) / 2;
                                        AddNewNodeRow(Table, node, CurrentDateTime, MidValue, true);
                                        AddNewNodeRow(Table, node, CurrentDateTime, MinValue, true);
                                        AddNewNodeRow(Table, node, CurrentDateTime, MaxValue, true);
                                        AddNewNodeRow(Table, node, CurrentDateTime, MidValue, true);
                                    }
                                }
                            }

                            // For MINMAX nodes the same windows are computed again with the max
                            // flag cleared, giving the band labelled with the " Min" suffix.
                            if (node.MeasValueType.SubType == ParameterGroupEnum.MINMAX)
                            {
                                CurrentDateTime = StartDate;
                                node.ResetAllUtcIndex();
                                for (; CurrentDateTime <= MaxUtc; CurrentDateTime += DeltaView)
                                {
                                    double MinValue = 0;
                                    double MaxValue = 0;
                                    bool hasValues = false;
                                    bool timeCalculationSuccessfull = true;
                                    node.GetNextSumMinMaxValue(CurrentDateTime, 
                                        Table, ref MinValue, ref MaxValue, ref hasValues, false,
                                        ref timeCalculationSuccessfull, MinInterruptedDelta);
                                    if (hasValues)
                                    {
                                        if (timeCalculationSuccessfull)
                                        {
                                            double MidValue = (MinValue + MaxValue) / 2;
                                            AddNewNodeRow(Table, node, CurrentDateTime, MidValue, false);
                                            AddNewNodeRow(Table, node, CurrentDateTime, MinValue, false);
                                            AddNewNodeRow(Table, node, CurrentDateTime, MaxValue, false);
                                            AddNewNodeRow(Table, node, CurrentDateTime, MidValue, false);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Overview version for difference nodes, using the same four-row mid/min/max/mid
        /// bands as CalcSumOverview. Nodes that are both sum and difference are skipped by
        /// CalcSumOverview, so they are handled here, as in CalcDifference.
        /// </summary>
        private static void CalcDifferenceOverview(MeasNode Root, DataTable Table, DateTime StartDate, TimeSpan DeltaView, 
            TimeSpan dataInterval)
        {
            if (!Root.HasInterval())
            {
                return;
            }

            TimeSpan DeltaUtc = TimeSpan.MinValue;
            DateTime MinUtc = DateTime.MinValue;
            DateTime MaxUtc = DateTime.MinValue;
            if (!CalcTimeParameters(Root, Table, ref MinUtc, ref MaxUtc, ref DeltaUtc))
            {
                return;
            }

            DateTime CurrentDateTime = MinUtc;
            Root.ResetAllUtcIndex();

            foreach (MeasNode node in Root.GetNextNode())
            {
                if (node != Root)
                {
                    // Any valid difference node qualifies, whether or not it is also a sum.
                    if (node.IsValidDifference())
                    {
                        // Windows start at StartDate and step by DeltaView, as in CalcSumOverview,
                        // so sum and difference bands share timestamps.
                        CurrentDateTime = StartDate;
                        node.ResetAllUtcIndex();
                        for (; CurrentDateTime <= MaxUtc; CurrentDateTime += DeltaView)
                        {
                            double MinValue = 0;
                            double MaxValue = 0;
                            bool hasValues = false;
                            bool timeCalculationSuccessfull = true;
                            // dataInterval is passed where CalcSumOverview passes
                            // MinInterruptedDelta; ReadMatrixTable supplies the same value for
                            // both.
                            node.GetNextDiffMinMaxValue(CurrentDateTime, 
                                Table, ref MinValue, ref MaxValue, ref hasValues,
                                true, ref timeCalculationSuccessfull, dataInterval);
                            if (hasValues)
                            {
                                if (timeCalculationSuccessfull)
                                {
                                    double MidValue = (MinValue + MaxValue) / 2;
                                    AddNewNodeRow(Table, node, CurrentDateTime, MidValue, true);
                                    AddNewNodeRow(Table, node, CurrentDateTime, MinValue, true);
                                    AddNewNodeRow(Table, node, CurrentDateTime, MaxValue, true);
                                    AddNewNodeRow(Table, node, CurrentDateTime, MidValue, true);
                                }
                            }
                        }

                        // Second band for the minimum series, computed with the max flag cleared.
                        if (node.MeasValueType.SubType == ParameterGroupEnum.MINMAX)
                        {
                            CurrentDateTime = StartDate;
                            node.ResetAllUtcIndex();
                            for (; CurrentDateTime <= MaxUtc; CurrentDateTime += DeltaView)
                            {
                                double MinValue = 0;
                                double MaxValue = 0;
                                bool hasValues = false;
                                bool timeCalculationSuccessfull = true;
                                node.GetNextDiffMinMaxValue(CurrentDateTime, 
                                    Table, ref MinValue, ref MaxValue, ref hasValues,
                                    false, ref timeCalculationSuccessfull, dataInterval);
                                if (hasValues)
                                {
                                    if (timeCalculationSuccessfull)
                                    {
                                        double MidValue = (MinValue + MaxValue) / 2;
                                        AddNewNodeRow(Table, node, CurrentDateTime, MidValue, false);
                                        AddNewNodeRow(Table, node, CurrentDateTime, MinValue, false);
                                        AddNewNodeRow(Table, node, CurrentDateTime, MaxValue, false);
                                        AddNewNodeRow(Table, node, CurrentDateTime, MidValue, false);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a LoggerValues table of meter readings for the nodes of MeterList between
        /// StartDate and StopDate. Device nodes are read one at a time from LoggerData; nodes with
        /// no device type are then computed from those rows, parents with children get a remainder
        /// series, and finally rows of unreported nodes are removed. With Difference set, each
        /// device series becomes step-to-step changes before it is copied.
        /// </summary>
        public static MeasGroupSet.LoggerValuesDataTable ReadDataTable(
            MeasGroupSet.ValueTreeDataTable MeterList, 
            RennoMex.Data.DataBase database,
            DateTime StartDate, DateTime StopDate, bool Difference)
        {
            // Running count of rows in MatrixTable; it gives each node's StartIndexInTable.
            int index = 0;
            List<RennoMex.Data.SelectTableInfo> selectList = new List<RennoMex.Data.SelectTableInfo>();
            MeasGroupSet.LoggerValuesDataTable MatrixTable = new MeasGroupSet.LoggerValuesDataTable();
            MeasNode RootNode = MeasNode.CreateMeterRoot(MeterList, typeof(MeasNode));
            RennoMex.Data.SelectTableInfo selInfo = new RennoMex.Data.SelectTableInfo();
            RennoMex.Data.WhereClause whereClause = new RennoMex.Data.WhereClause();
            selInfo.Name = "LoggerData";
            whereClause.StartTime = StartDate;
            whereClause.EndTime = StopDate;
            whereClause.ProviderType = database.ProviderType;
            // First pass: device nodes only. Each fills one contiguous block of MatrixTable,
            // starting at the index recorded below.
            foreach (MeasNode node in RootNode.GetNextNode())
            {
                selInfo.DeviceType = node.DeviceType;
                if (selInfo.DeviceType != DeviceTypeEnum.NONE)
                {
                    selInfo.DeviceSpecific = ParameterGroupEnum.METERS;
                    selInfo.ParameterType = DatenTypeEnum.LOG;
                    selInfo.Identification = node.UniqueId;

                    int paramIndex = GetParameterIndex(selInfo.DeviceType, database,
                        node.MeasType, node.UniqueId, node.SubType, node.UtcConfigRange.Index);

                    // The one-based column suffix follows the zero-based position from
                    // GetParameterIndex. Example: position 2 reads columns Meter3 and Unit3.
                    string valueColumn = "Meter" + (paramIndex + 1).ToString();
                    string unitColumn = "Unit" + (paramIndex + 1).ToString();
                    List<string> columnNames = new List<string>();
                    columnNames.Add("ID");
                    columnNames.Add("UTC");
                    columnNames.Add(valueColumn);
                    selInfo.Description = node.Description;
                    selInfo.ColumnNames = columnNames;
                    // The table created here gives the shape handed to ReadTableWithRestrictions,
                    // whose returned table replaces it.
                    DataTable nodeTable = DeviceFactories.NewDeviceDataTable(selInfo);
                    nodeTable.TableName = selInfo.GetTableNameFromInfo();
                    selectList.Add(new Data.SelectTableInfo(selInfo));
                    nodeTable = database.ReadTableWithRestrictions(selInfo, 
                        ref whereClause, nodeTable);
                    // Each value becomes its difference from the previous reading, and the first
                    // row, having no predecessor, is removed. Example: 100, 103, 110 become 3 and
                    // 7. With one row or none nothing changes.
                    if (Difference && nodeTable.Rows.Count > 1)
                    {
                        DataRow prevRow = nodeTable.Rows[0];
                        Double prevValue = (Double)prevRow[valueColumn];

                        for (int rowIndex = 1; rowIndex < nodeTable.Rows.Count; rowIndex++)
                        {
                            DataRow Row = nodeTable.Rows[rowIndex];
                            Double newValue = (Double)Row[valueColumn] - prevValue;
                            prevValue = (Double)Row[valueColumn];
                            Row[valueColumn] = newValue;
                            prevRow = Row;
                        }

                        // Delete followed by AcceptChanges takes the first row out of the
                        // collection, so Rows.Count and NumValues below no longer include it.
                        nodeTable.Rows[0].Delete();
                        nodeTable.Rows[0].AcceptChanges();
                    }

                    // StartIndexInTable and NumValues describe the block that the loop below
                    // appends.
                    node.StartIndexInTable = index;
                    node.NumValues = nodeTable.Rows.Count;
                    bool firstRow = true;
                    foreach (DataRow row in nodeTable.Rows)
                    {
                        MeasGroupSet.LoggerValuesRow LoggerRow = 
                            (MeasGroupSet.LoggerValuesRow)MatrixTable.NewRow();
                        LoggerRow.Description = node.Description;
                        LoggerRow.Value = (Double)row[valueColumn];
                        LoggerRow.Unit = (String)row[unitColumn];
                        LoggerRow.UTC = (DateTime)row["UTC"];
                        index++;
                        MatrixTable.Rows.Add(LoggerRow);
                        if (firstRow)
                        {
                            firstRow = false;
                            // node.UTC keeps the timestamp of the node's first copied row.
                            node.UTC = LoggerRow.UTC;
                        }
                    }
                }
            }

            // Second pass: nodes without a device type take their values from rows already in
            // MatrixTable, so they run after all device blocks exist; each appends NumValues rows
            // as SynchronizeUTC leaves that count.
            foreach (MeasNode node in RootNode.GetNextNode())
            {
                if (node != RootNode)
                {
                    if (node.DeviceType == DeviceTypeEnum.NONE)
                    {
                        node.SynchronizeUTC(MatrixTable);
                        for (int nodeRow = 0; nodeRow < node.NumValues; nodeRow++)
                        {
                            MeasGroupSet.LoggerValuesRow LoggerRow =
                                (MeasGroupSet.LoggerValuesRow)MatrixTable.NewRow();
                            LoggerRow.Description = node.Description;
                            LoggerRow.Value = node.GetValue(nodeRow, MatrixTable);
                            LoggerRow.Unit = node.GetUnit( nodeRow, MatrixTable);
                            LoggerRow.UTC = node.GetUTC(nodeRow, MatrixTable);
                            index++;
                            MatrixTable.Rows.Add(LoggerRow);
                        }
                    }
                }
            }

            // Third pass: for each device node with children, one row per parent value holds the
            // parent minus the sum of its children at the same position. Example: parent 50 with
            // children 20 and 12 gives 18.
            foreach (MeasNode parent in RootNode.GetNextNode())
            {
                if ((parent.DeviceType != DeviceTypeEnum.NONE) &&
                    (parent.ChildNodes.Count > 0))
                {
                    for (int index1 = 0; index1 < parent.NumValues; index1++)
                    {
                        MeasGroupSet.LoggerValuesRow LoggerRow1 =
                            (MeasGroupSet.LoggerValuesRow)MatrixTable.NewRow();
                        // The description stays "Empty" unless a child has no device type, in
                        // which case the last such child's description is used.
                        LoggerRow1.Description = "Empty";
                        LoggerRow1.Unit = parent.GetUnit(index1, MatrixTable);
                        LoggerRow1.UTC = parent.GetUTC(index1, MatrixTable);
                        LoggerRow1.Value = 0;
                        foreach (MeasNode node in parent.ChildNodes)
                        {
                            LoggerRow1.Value += node.GetValue(index1, MatrixTable);
                            if (node.DeviceType == DeviceTypeEnum.NONE)
                            {
                                LoggerRow1.Description = node.Description;
                            }
                        }
                        LoggerRow1.Value = parent.GetValue(index1, MatrixTable) - LoggerRow1.Value;
                        index++;
                        MatrixTable.Rows.Add(LoggerRow1);
                    }
                }
            }

            // Rows of unreported nodes are removed by Description only now, scanning backward, so
            // the passes above could still use them as sources.
            foreach (MeasNode node in RootNode.GetNextNode())
            {
                if (!node.Report)
                {
                    for (int index2 = MatrixTable.Rows.Count - 1; index2 >= 0; index2--)
                    {
                        MeasGroupSet.LoggerValuesRow Row = (MeasGroupSet.LoggerValuesRow)MatrixTable.Rows[index2];
                        if (Row.Description == node.Description)
                        {
                            Row.Delete();
                        }
                    }
                }
            }

            return MatrixTable;
        }

        /// <summary>
        /// Statistic mode. For each MinMax-ordered node except event histories, it overwrites each
        /// row's Value with the change from that node's previous non-null value. Example: 10, 14,
        /// 19 becomes 4, 5, 19. The last row keeps its raw value and is then deleted. rowsToDelete
        /// holds one entry per node, which is that node's final row index, or its start row if the
        /// node had only one row.
        /// </summary>
        private static void CalcDifferenceBetweenValues(MeasNode Root,
            MeasGroupSet.LoggerValuesDataTable Table)
        {
            // One entry per processed node, overwritten in place through nodeCount as that node's
            // rows are walked.
            List<int> rowsToDelete = new List<int>();
            int nodeCount = -1;
            // Root and Root.MinMaxChild are skipped, as are event and alarm nodes, whose Value
            // column holds the State field read in ReadMatrixTable.
            foreach (MeasNode node in Root.GetNextMinMaxNode())
            {
                if ((node != Root) && (node != Root.MinMaxChild))
                {
                    if ((node.SubType != ParameterGroupEnum.EVENTS) &&
                        (node.SubType != ParameterGroupEnum.ALARMS))
                    {
                        nodeCount++;
                        rowsToDelete.Add(node.StartIndexInTable);

                        int index = node.StartIndexInTable;
                        MeasGroupSet.LoggerValuesRow LastRow =
                            (MeasGroupSet.LoggerValuesRow)Table.Rows[index];
                        index++;

                        while (index < Table.Rows.Count)
                        {
                            MeasGroupSet.LoggerValuesRow Row =
                                (MeasGroupSet.LoggerValuesRow)Table.Rows[index];

                            // A node's rows must be contiguous from StartIndexInTable; the first
                            // row with another description ends the walk.
                            if (Row.Description != node.FullDescription)
                            {
                                break;
                            }

                            rowsToDelete[nodeCount] = index;
                            // Null values are skipped without becoming LastRow, so the next value
                            // is compared with the last non-null one. Example: 10, null, 15 gives
                            // 5 for the first row.
                            if (Row["Value"] != System.DBNull.Value)
                            {
                                LastRow.Value = Row.Value - LastRow.Value;
                                LastRow = Row;
                            }

                            index++;
                        }
                    }
                }
            }

            // Sorting and deleting from the highest index down keeps the lower indices pointing at
            // the intended rows.
            rowsToDelete.Sort();

            for (int i = rowsToDelete.Count - 1; i >= 0; i--)
            {
                int rowToDelete = rowsToDelete[i];
                // An index beyond the current row count is ignored.
                if (rowToDelete < Table.Rows.Count)
                {
                    Table.Rows[rowToDelete].Delete();
                }
            }
        }
    
        /// <summary>
        /// Replaces column 3 of the row at RowIndex with its change from the previous row of the
        /// same description, keeping the raw previous value in LastValue between calls. A row that
        /// starts a new description becomes 0 and its index is added to LastIndexList. Example for
        /// calls on rows A 10, A 14, B 5 in turn: results 0, 4, 0, with indices 0 and 2 listed.
        /// </summary>
        private static void CalcDifferenceBetweenValues(MeasGroupSet.LoggerValuesDataTable Table,
            int RowIndex, Double[] LastValue,
            List<int> LastIndexList)
        {
            if (Table.Rows.Count == 0)
            {
                return;
            }
            
            string LastRowDescription = string.Empty;
            
            // With one value column the loop runs exactly once, for the row at RowIndex.
            int ScaleValueColumn = 1;
            for (int index = 0; index < ScaleValueColumn; index++)
            {
                int NewRowIndex = RowIndex + index;
                // Only row 0 has no predecessor; its raw value seeds LastValue, and the empty
                // description forces the new-series branch below.
                if (NewRowIndex < ScaleValueColumn)
                {
                    DataRow ThisRow = Table.Rows[NewRowIndex];
                    LastValue[index] = (double)ThisRow[3];
                    LastRowDescription = string.Empty;
                }
                else
                {
                    DataRow LastRow = Table.Rows[NewRowIndex - ScaleValueColumn];
                    LastRowDescription = LastRow[0].ToString();
                }

                DataRow ActualRow = Table.Rows[NewRowIndex];

                if (LastRowDescription != ActualRow[0].ToString())
                {
                    LastValue[index] = (Double)ActualRow[3];
                    LastIndexList.Add(NewRowIndex);
                }

                // LastValue takes the raw value before the cell is overwritten, so the next call
                // compares with the reading and not with the difference.
                Double newValue = (Double)ActualRow[3] - LastValue[index];
                LastValue[index] = (Double)ActualRow[3];
                ActualRow[3] = newValue;
            }
        }

        /// <summary>
        /// Reads logger data for every device node of rootNode between startDate and stopDate into
        /// one LoggerValues table, appends computed sum and difference series and removes
        /// unreported series. contentType picks value series or event and alarm series; dispType
        /// picks the overview query with the overview variants of the calculations, or the matrix
        /// query with an optional step-to-step difference.
        /// </summary>
        public static DataTable ReadMatrixTable(RennoMex.Data.DataBase dataBase,
            DateTime startDate, DateTime stopDate, ParameterGroupEnum parameterGroup,
            MeasNode rootNode, TimeSpan deltaView, RennoMex.Data.WhereClause.DisplayType dispType,
            MeasNode.ContentType contentType)
        {
            // A positive view step extends the query end by one step so the window starting at the
            // original stop date is read in full. Example: stop 12:00 with a one hour view reads
            // up to 13:00.
            if (deltaView.Ticks > 0)
            {
                stopDate = stopDate.Add(deltaView);
            }

            List<RennoMex.Data.SelectTableInfo> selectList = new List<RennoMex.Data.SelectTableInfo>();
            MeasGroupSet.LoggerValuesDataTable MatrixTable = new MeasGroupSet.LoggerValuesDataTable();
            Data.WhereClause whereClause = new Data.WhereClause();
            Data.SelectTableInfo selInfo = new RennoMex.Data.SelectTableInfo();
            selInfo.Name = "LoggerData";
            whereClause.StartTime = startDate;
            whereClause.EndTime = stopDate;
            whereClause.ProviderType = dataBase.ProviderType;

            // selInfo is reused and overwritten for every node; each accepted node contributes new
            // SelectTableInfo objects constructed from its current state.
            foreach (MeasNode node in rootNode.GetNextNode())
            {
                selInfo.LoggerInterval = node.LoggerInterval;
                selInfo.LogicNumber = 0;
                selInfo.DeviceType = node.DeviceType;
                selInfo.DeviceDescription = node.DeviceDescription;
                if (selInfo.DeviceType != DeviceTypeEnum.NONE)
                {
                    // Event and alarm nodes are skipped for VALUES content and all other nodes for
                    // EVENTS content; continue moves on to the next node.
                    switch (node.SubType)
                    {
                        case ParameterGroupEnum.ALARMS:
                        case ParameterGroupEnum.EVENTS:
                            {
                                if (contentType == MeasNode.ContentType.VALUES)
                                {
                                    continue;
                                }
                            }
                            break;
                        default:
                            {
                                if (contentType == MeasNode.ContentType.EVENTS)
                                {
                                    continue;
                                }
                            }
                            break;
                    }
                    
                    selInfo.DeviceSpecific = node.SubType;
                    
                    selInfo.ParameterType = DatenTypeEnum.LOG;
                    selInfo.Identification = node.UniqueId;
                    selInfo.Unit = node.MeasValueType.MeasuredQuantityType.UnitString;

                    int paramIndex = GetParameterIndex(selInfo.DeviceType, dataBase,
                        node.MeasType, node.UniqueId, node.SubType, node.UtcConfigRange.Index);

                    string valueColumn = string.Empty;
                    string unitColumn = "Unit" + (paramIndex + 1).ToString();
                    List<string> columnNames = new List<string>();
                    selInfo.StartDateTime = startDate;
                    selInfo.StopDateTime = stopDate;
                    selInfo.OrderBy = "UTC";
                    // The unit is selected as a quoted constant from the node's quantity type,
                    // with single quotes doubled so the text stays one literal; this replaces the
                    // Unit column name computed above.
                    unitColumn = "'" + (selInfo.Unit ?? string.Empty).Replace("'", "''") + "' AS Unit";

                    // Value selects list six expressions in one order, time, sub-second part,
                    // value, state or event, UTC0 and unit, so the series line up in the combined
                    // table; constants such as '0' fill positions a source lacks. APLUS event
                    // selects list five, without a unit.
                    switch (node.SubType)
                    {
                        // MEAS nodes add no select and contribute no rows.
                        case ParameterGroupEnum.MEAS:
                            break;
                        case ParameterGroupEnum.METERS:
                        {
                            // CAM tables hold meter readings in MeterN columns, other devices in
                            // ValueN columns.
                            if (node.DeviceType == DeviceTypeEnum.CAM)
                            {
                                valueColumn = "[Meter" + (paramIndex + 1).ToString() + "]";
                                columnNames.Add("[UTC]");
                                columnNames.Add("'0' AS Microsec");
                                columnNames.Add(valueColumn);
                                columnNames.Add("'0' AS State");
                                columnNames.Add("UTC AS UTC0");
                                columnNames.Add(unitColumn);
                                selInfo.Description = node.Description;
                                selInfo.ColumnNames = columnNames;
                                selectList.Add(new Data.SelectTableInfo(selInfo));
                            }
                            else
                            {
                                valueColumn = "[Value" + (paramIndex + 1).ToString() + "]";
                                columnNames.Add("[UTC]");
                                columnNames.Add("'0' AS Microsec");
                                columnNames.Add(valueColumn);
                                columnNames.Add("'0' AS State");
                                columnNames.Add("UTC AS UTC0");
                                columnNames.Add(unitColumn);
                                selInfo.Description = node.Description;
                                selInfo.ColumnNames = columnNames;
                                selectList.Add(new Data.SelectTableInfo(selInfo));
                            }
                            break;
                        }
                        case ParameterGroupEnum.MEAN1:
                        case ParameterGroupEnum.MEAN2:
                        {
                            if (node.DeviceType == DeviceTypeEnum.CAM)
                            {
                                valueColumn = "[Mean" + (paramIndex + 1).ToString() + "]";
                            }
                            else
                            {
                                valueColumn = "[Value" + (paramIndex + 1).ToString() + "]";
                            }
                            columnNames.Add("[UTC]");
                            columnNames.Add("'0' AS Microsec");
                            columnNames.Add(valueColumn);
                            columnNames.Add("'0' AS State");
                            columnNames.Add("UTC AS UTC0");
                            columnNames.Add(unitColumn);
                            selInfo.Description = node.Description;
                            selInfo.ColumnNames = columnNames;
                            selectList.Add(new Data.SelectTableInfo(selInfo));
                            break;
                        }
                        // A MINMAX node becomes two series: the minimum with its own UtcMinN time
                        // and the description suffix " Min", then the maximum with UtcMaxN and the
                        // suffix " Max".
                        case ParameterGroupEnum.MINMAX:
                        {
                            valueColumn = "[Min" + (paramIndex + 1).ToString() + "]";
                            columnNames.Add("[UtcMin" + (paramIndex + 1).ToString() + "]");
                            columnNames.Add("'0' AS Microsec");
                            columnNames.Add(valueColumn);
                            columnNames.Add("'0' AS State");
                            columnNames.Add("UTC AS UTC0");
                            columnNames.Add(unitColumn);
                            selInfo.Description = node.Description + " Min";
                            selInfo.ColumnNames = columnNames;
                            selectList.Add(new Data.SelectTableInfo(selInfo));

                            valueColumn = "[Max" + (paramIndex + 1).ToString() + "]";
                            columnNames = new List<string>();
                            columnNames.Add("[UtcMax" + (paramIndex + 1).ToString() + "]");
                            columnNames.Add("'0' AS Microsec");
                            columnNames.Add(valueColumn);
                            columnNames.Add("'0' AS State");
                            columnNames.Add("UTC AS UTC0");
                            columnNames.Add(unitColumn);
                            selInfo.Description = node.Description + " Max";
                            selInfo.ColumnNames = columnNames;
                            selectList.Add(new Data.SelectTableInfo(selInfo));
                            break;
                        }
                        // Disturbance rows keep their real sub-second part and Source, and are
                        // ordered by UTC then Microsec so entries within one second keep their
                        // sequence.
                        case ParameterGroupEnum.DISTURB:
                        {
                            valueColumn = "[Value" + (paramIndex + 1).ToString() + "]";
                            columnNames.Add("[UTC]");
                            columnNames.Add("[Microsec]");
                            columnNames.Add(valueColumn);
                            columnNames.Add("Source AS Event");
                            columnNames.Add("UTC AS UTC0");
                            columnNames.Add(unitColumn);
                            selInfo.Description = node.Description;
                            selInfo.ColumnNames = columnNames;
                            selInfo.OrderBy = "UTC, Microsec";
                            selectList.Add(new Data.SelectTableInfo(selInfo));
                            break;
                        }
                        // Events and alarms select State as Value plus the Event field. CAM adds
                        // its EventStr as Unit and orders by UTC then Centi; APLUS orders by UTC
                        // then Microsec and passes its configured events list.
                        case ParameterGroupEnum.ALARMS:
                        case ParameterGroupEnum.EVENTS:
                        {
                            columnNames.Add("[UTC]");
                            switch (node.DeviceType)
                            {
                                case DeviceTypeEnum.CAM:
                                {
                                    columnNames.Add("[Centi]");
                                    columnNames.Add("[State] AS 'Value'");
                                    columnNames.Add("[Event]");
                                    columnNames.Add("UTC AS UTC0");
                                    columnNames.Add("[EventStr] AS 'Unit'");
                                    selInfo.OrderBy = "UTC, Centi";
                                    break;
                                }
                                case DeviceTypeEnum.APLUS:
                                {
                                    columnNames.Add("[Microsec]");
                                    columnNames.Add("[State] AS 'Value'");
                                    columnNames.Add("[Event]");
                                    columnNames.Add("UTC AS UTC0");
                                    selInfo.OrderBy = "UTC, Microsec";
                                    List<string> configList = Aplus.DataBaseAplus.GetConfiguratedEvents(dataBase,
                                        selInfo.Identification, node.SubType, node.UtcConfigRange.Index);
                                    selInfo.ConfigList = configList;
                                    break;
                                }
                            }
                            selInfo.Description = node.Description;
                            selInfo.ColumnNames = columnNames;
                            // LogicNumber is the low byte of MeasType plus one; it was reset to 0
                            // for every other node. Example: MeasType 0x0105 gives 6.
                            selInfo.LogicNumber = ((int)node.MeasType & 0xFF) + 1;
                            selectList.Add(new Data.SelectTableInfo(selInfo));
                            break;
                        }
                    }

                }
            }
            // The table name is set before either return, so callers get LoggerValues even when
            // nothing was read.
            MatrixTable.TableName = "LoggerValues";

            // No node passed the filters, so the empty table is returned without querying.
            if (selectList.Count == 0)
            {
                return MatrixTable;
            }

            // The Overview display uses ReadMatrixTableOverView; every other display type goes to
            // ReadMatrixTable together with dispType.
            if (dispType == Data.WhereClause.DisplayType.Overview)
            {
                MatrixTable = (MeasGroupSet.LoggerValuesDataTable)dataBase.ReadMatrixTableOverView(selectList,
                    ref whereClause, MatrixTable, startDate, deltaView);
            }
            else
            {
                MatrixTable = (MeasGroupSet.LoggerValuesDataTable)dataBase.ReadMatrixTable(selectList, 
                    ref whereClause, MatrixTable, startDate, deltaView, dispType);
            }

            // change the names of the columns:
            MatrixTable.Columns[3].ColumnName = "Value";
            MatrixTable.Columns[6].ColumnName = "Unit";

            // Nothing was read, so no calculations run.
            if (MatrixTable.Rows.Count == 0)
            {
                return MatrixTable;
            }

            rootNode.GetTableInformation(MatrixTable);
            // The smallest step the tree finds in the read data is handed to every sum and
            // difference calculation below.
            TimeSpan MinInterruptedDelta = rootNode.GetMinDeltaTimeSpan(MatrixTable, false);

            // Sums are computed before differences; both append their rows to MatrixTable.
            if (dispType == Data.WhereClause.DisplayType.Overview)
            {
                CalcSumOverview(rootNode, MatrixTable, startDate, deltaView, MinInterruptedDelta);
            }
            else
            {
                CalcSum(rootNode, MatrixTable, MinInterruptedDelta);
            }

            if (dispType == Data.WhereClause.DisplayType.Overview)
            {
                CalcDifferenceOverview(rootNode, MatrixTable, startDate, deltaView, MinInterruptedDelta);
            }
            else
            {
                CalcDifference(rootNode, MatrixTable, MinInterruptedDelta);
            }
            // this need to be done after sum and diff, because those functions
            // are bases on the loggervalues table
            // create difference to last value
            if (dispType == Data.WhereClause.DisplayType.Difference)
            {
                // Table information is collected again because sum and difference rows have been
                // appended since the first call.
                rootNode.GetTableInformation(MatrixTable);
                CalcDifferenceBetweenValues(rootNode, MatrixTable);
            }

            // Hidden series are removed last, after they have served as sources for computed
            // series.
            ClearInvisibleNodes(rootNode, MatrixTable);

            return MatrixTable;
        }

        /// <summary>
        /// Finds the time grid for converting MatrixTable into parallel columns. Delta is the
        /// smallest step the tree finds, replaced by SelectedDelta when positive; if still zero,
        /// the time span is divided by the tree's largest row count. Example: one hour over 60 rows
        /// gives one minute. An empty table returns without touching the ref values, so callers
        /// keep their defaults.
        /// </summary>
        private static void GetMatrixParameters(MeasGroupSet.LoggerValuesDataTable MatrixTable,
            MeasNode Root, TimeSpan SelectedDelta,
            ref DateTime UtcMin, ref DateTime UtcMax, ref TimeSpan Delta)
        {
            if (MatrixTable.Rows.Count == 0)
            {
                return;
            }
            int numChildren = Root.GetTotalChildCount();
            int maxRows = Root.GetMaxNumRows();
            Delta = Root.GetMinDeltaTimeSpan(MatrixTable, true);

            if (SelectedDelta.Ticks > 0)
            {
                Delta = SelectedDelta;
            }

            UtcMin = Root.GetMinUtc(MatrixTable);
            UtcMax = Root.GetMaxUtc(MatrixTable);
            if (Delta.Ticks == 0)
            {
                Delta = UtcMax - UtcMin;
                Delta = new TimeSpan(Delta.Ticks / maxRows);
            }
        }

        /// <summary>
        /// Spreads the long LoggerValues table into a ValuesParallel table: one row per grid time
        /// from UtcMin to UtcMax inclusive, with ValueN and UnitN columns per reported series. The
        /// column number comes from the series' position in MeasNode.GetColumnNames, and each
        /// node's GetNextValue advances its own cursor through MatrixTable. A given ResultTable is
        /// cleared and reused and must be a ValuesParallelDataTable.
        /// </summary>
        public static DataTable ConvertMatrixToTable(MeasGroupSet.LoggerValuesDataTable MatrixTable,
            DataTable ResultTable, MeasNode Root, TimeSpan SelectedDelta,
            bool ToLocalTime, MeasNode.ContentType ContentType,
            TimeSpan MinInterruptedDelta)
        {
            int numChildren = Root.GetTotalChildCount();
            int maxRows = Root.GetMaxNumRows();
            DateTime UtcMin = TimeZoneClass.DateTime1970;
            DateTime UtcMax = TimeZoneClass.DateTime1970;
            TimeSpan Delta = new TimeSpan();
            // Fills UtcMin, UtcMax and Delta; on an empty table they keep the 1970 defaults and a
            // zero step.
            GetMatrixParameters(MatrixTable, Root, SelectedDelta, ref UtcMin, ref UtcMax, ref Delta);
            MeasGroupSet.ValuesParallelDataTable values;
            if (ResultTable != null)
            {
                values = (MeasGroupSet.ValuesParallelDataTable)ResultTable;
            }
            else
            {
                values = new MeasGroupSet.ValuesParallelDataTable();
            }
            // Rows of a reused result table are cleared, so earlier content does not mix with this
            // conversion.
            values.Rows.Clear();

            // Resets every node's cursor so the walk below starts each series afresh.
            Root.ResetAllUtcIndex();

            List<string> columnNames = MeasNode.GetColumnNames(Root, ContentType);
            int newColumnIndex = 0;

            // check for valid period
            if (UtcMax == TimeZoneClass.DateTime1970)
            {
                // Reached when GetMatrixParameters returned early on an empty table and left the
                // 1970 default.
                return values;
            }

            DateTime CurrentDateTime = UtcMin;

            // Each pass builds one candidate row for CurrentDateTime; it is kept only if some
            // series delivered a valid value.
            while (CurrentDateTime <= UtcMax)
            {
                newColumnIndex = -1;

                DataRow newRow = values.NewRow();
                MeasNode LastNode = null;
                Boolean HasValues = false;
                Boolean TimeCalculationSuccessfull = true;

                foreach (MeasNode node in Root.GetNextNode())
                {
                    if (node != Root)
                    {

                        // A MINMAX node is skipped only when neither its maximum nor its minimum
                        // series is reported; other nodes are skipped when not reported.
                        switch (node.MeasValueType.SubType)
                        {
                            case ParameterGroupEnum.MINMAX:
                                {
                                    if (!node.Report && !node.MinMaxChild.Report)
                                    {
                                        continue;
                                    }
                                    break;
                                }
                            default:
                                {
                                    if (!node.Report)
                                    {
                                        continue;
                                    }
                                    break;
                                }
                        }

                        // A running column counter advances when the description changes; for
                        // reported series it is then overwritten by the position found in
                        // columnNames.
                        if (LastNode == null)
                        {
                            newColumnIndex++;
                        }
                        else
                        {
                            if (LastNode.Description != node.Description)
                            {
                                newColumnIndex++;
                            }
                        }
                        LastNode = node;

                        // Nodes whose CurrentUtcIndex is negative are left out of this row.
                        if (node.CurrentUtcIndex >= 0)
                        {
                            bool valueRangeIsValid = false;

                            if (node.Report)
                            {
                                if (node.MeasValueType.SubType == ParameterGroupEnum.MINMAX)
                                {
                                    // For a MINMAX node the maximum goes to the column named with
                                    // the " Max" suffix; other nodes use the plain description.
                                    // Example: position 2 in columnNames writes Value3 and Unit3.
                                    newColumnIndex = columnNames.IndexOf(node.Description + " Max");
                                }
                                else
                                {
                                    newColumnIndex = columnNames.IndexOf(node.Description);
                                }
                                Double value = node.GetNextValue(CurrentDateTime, MatrixTable,
                                    ref valueRangeIsValid, ref TimeCalculationSuccessfull, MinInterruptedDelta);

                                newRow["UTC"] = CurrentDateTime;
                                // Value and unit are written only when the value is in range and
                                // time matching succeeded; the UTC cell is set either way, but the
                                // row is kept only if HasValues becomes true.
                                if (valueRangeIsValid)
                                {
                                    if (TimeCalculationSuccessfull)
                                    {
                                        HasValues = true;
                                        string unit = node.GetActualUnit(MatrixTable);
                                        string valueColumn = "Value" + (newColumnIndex + 1).ToString();
                                        string unitColumn = "Unit" + (newColumnIndex + 1).ToString();
                                        newRow[valueColumn] = value;
                                        newRow[unitColumn] = unit;
                                    }
                                }
                            }

                            // The minimum series goes to its own column named with the " Min"
                            // suffix and takes the parent node's unit.
                            if (node.MeasValueType.SubType == ParameterGroupEnum.MINMAX)
                            {
                                if (node.MinMaxChild.Report)
                                {
                                    newColumnIndex++;
                                    newColumnIndex = columnNames.IndexOf(node.MinMaxChild.Description + " Min");
                                    Double value = node.MinMaxChild.GetNextValue(CurrentDateTime,
                                        MatrixTable, ref valueRangeIsValid, ref TimeCalculationSuccessfull, MinInterruptedDelta);
                                    newRow["UTC"] = CurrentDateTime;
                                    if (valueRangeIsValid)
                                    {
                                        if (TimeCalculationSuccessfull)
                                        {
                                            HasValues = true;
                                            string unit = node.GetActualUnit(MatrixTable);
                                            string valueColumn = "Value" + (newColumnIndex + 1).ToString();
                                            string unitColumn = "Unit" + (newColumnIndex + 1).ToString();
                                            newRow[valueColumn] = value;
                                            newRow[unitColumn] = unit;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Grid times where no series delivered a value are dropped, so the output can have
                // gaps in time.
                if (HasValues) values.Rows.Add(newRow);
                CurrentDateTime += Delta;
            }

            // Only the row timestamps are converted, after the walk has finished comparing grid
            // times with MatrixTable.
            if (ToLocalTime)
            {
                foreach (MeasGroupSet.ValuesParallelRow row in values.Rows)
                {
                    row.UTC = TimeZoneClass.GetLocalTime(row.UTC);
                }
            }

            return values;
        }

        /// <summary>
        /// MinMax version of ConvertMatrixToTable. It writes MaxN, MinN, UnitN, UtcMaxN and UtcMinN
        /// for each reported MinMax node. When the period is not valid, as with an empty table, it
        /// returns the cleared table.
        /// </summary>
        public static DataTable ConvertMatrixToMinMaxTable(MeasGroupSet.LoggerValuesDataTable MatrixTable,
            DataTable ResultTable, MeasNode Root, TimeSpan SelectedDelta,
            bool ToLocalTime, MeasNode.ContentType ContentType,
            TimeSpan MinInterruptedDelta)
        {
            int numChildren = Root.GetTotalChildCount();
            int maxRows = Root.GetMaxNumRows();
            DateTime UtcMin = TimeZoneClass.DateTime1970;
            DateTime UtcMax = TimeZoneClass.DateTime1970;
            TimeSpan Delta = new TimeSpan();
            GetMatrixParameters(MatrixTable, Root, SelectedDelta, ref UtcMin, ref UtcMax, ref Delta);
            MeasGroupSet.ValuesMinMaxDataTable values;
            if (ResultTable != null)
            {
                values = (MeasGroupSet.ValuesMinMaxDataTable)ResultTable;
            }
            else
            {
                values = new MeasGroupSet.ValuesMinMaxDataTable();
            }
            values.Rows.Clear();

            Root.ResetAllUtcIndex();

            List<string> columnNames = MeasNode.GetColumnNames(Root, ContentType);
            int newColumnIndex = 0;

            // check for valid period
            if (UtcMax == TimeZoneClass.DateTime1970)
            {
                return values;
            }

            DateTime CurrentDateTime = UtcMin;

            while (CurrentDateTime <= UtcMax)
            {
                newColumnIndex = -1;

                DataRow newRow = values.NewRow();
                MeasNode LastNode = null;
                Boolean HasValues = false;
                Boolean TimeCalculationSuccessfull = true;

                foreach (MeasNode node in Root.GetNextNode())
                {
                    if (node != Root)
                    {
                        // Only reported MINMAX nodes appear in the min-max table.
                        if (node.MeasValueType.SubType != ParameterGroupEnum.MINMAX)
                        {
                            continue;
                        }

                        if (!node.Report)
                        {
                            continue;
                        }

                        if (LastNode == null)
                        {
                            newColumnIndex++;
                        }
                        else
                        {
                            if (LastNode.Description != node.Description)
                            {
                                newColumnIndex++;
                            }
                        }

                        LastNode = node;
                        if (node.CurrentUtcIndex >= 0)
                        {
                            bool valueRangeIsValid = false;

                            if (node.Report)
                            {
                                // columnNames is treated as pairs, one max and one min name per
                                // series, so halving the position of the " Max" name gives the
                                // series number. Example: a " Max" name at position 4 fills Max3,
                                // Unit3 and UtcMax3.
                                newColumnIndex = columnNames.IndexOf(node.Description + " Max") / 2;
                                Double value = node.GetNextValue(CurrentDateTime, MatrixTable, ref valueRangeIsValid,
                                    ref TimeCalculationSuccessfull, MinInterruptedDelta);

                                newRow["UTC"] = CurrentDateTime;
                                if (valueRangeIsValid)
                                {
                                    if (TimeCalculationSuccessfull)
                                    {
                                        HasValues = true;
                                        string unit = node.GetActualUnit(MatrixTable);
                                        // Besides the value, the time at which the extreme
                                        // occurred is written, converted to local time when
                                        // requested.
                                        DateTime utcMax = node.GetActualUtcMinMax(MatrixTable);
                                        if (ToLocalTime)
                                        {
                                            utcMax = TimeZoneClass.GetLocalTime(utcMax);
                                        }
                                        string utcMaxColumn = "UtcMax" + (newColumnIndex + 1).ToString();
                                        string valueColumn = "Max" + (newColumnIndex + 1).ToString();
                                        string unitColumn = "Unit" + (newColumnIndex + 1).ToString();
                                        newRow[valueColumn] = value;
                                        newRow[unitColumn] = unit;
                                        newRow[utcMaxColumn] = utcMax;
                                    }
                                }
                            } // Report

                            // The minimum fills MinN and UtcMinN with the same series number as
                            // the maximum above; only the maximum writes the unit column.
                            if (node.MinMaxChild.Report)
                            {
                                Double value = node.MinMaxChild.GetNextValue(CurrentDateTime,
                                    MatrixTable, ref valueRangeIsValid,
                                    ref TimeCalculationSuccessfull, MinInterruptedDelta);
                                newRow["UTC"] = CurrentDateTime;
                                if (valueRangeIsValid)
                                {
                                    if (TimeCalculationSuccessfull)
                                    {
                                        HasValues = true;
                                        DateTime utcMin = node.MinMaxChild.GetActualUtcMinMax(MatrixTable);
                                        if (ToLocalTime)
                                        {
                                            utcMin = TimeZoneClass.GetLocalTime(utcMin);
                                        }
                                        string utcMinColumn = "UtcMin" + (newColumnIndex + 1).ToString();
                                        string valueColumn = "Min" + (newColumnIndex + 1).ToString();
                                        newRow[valueColumn] = value;
                                        newRow[utcMinColumn] = utcMin;
                                    }
                                }
                            }
                        }
                    }
                }
                if (HasValues) values.Rows.Add(newRow);
                CurrentDateTime += Delta;
            }

            if (ToLocalTime)
            {
                foreach (MeasGroupSet.ValuesMinMaxRow row in values.Rows)
                {
                    row.UTC = TimeZoneClass.GetLocalTime(row.UTC);
                }
            }

            return values;
        }

        /// <summary>
        /// Starts a new extreme pair for a description: maximum and minimum both begin as this row,
        /// with Index recording its position in the source table.
        /// </summary>
        private static void CopyRowToMinMax(MeasGroupSet.LoggerValuesRow Row, int Index,
            MeasGroupSet.MinValuesRow MinRow, MeasGroupSet.MaxValuesRow MaxRow)
        {
            MaxRow.Description = Row.Description;
            MaxRow.UTC = Row.UTC;
            MaxRow.Value = Row.Value;
            MaxRow.Unit = Row.Unit;
            MinRow.Description = Row.Description;
            MinRow.UTC = Row.UTC;
            MinRow.Value = Row.Value;
            MinRow.Unit = Row.Unit;
            MaxRow.RowIndex = Index;
            MinRow.RowIndex = Index;
        }

        /// <summary>
        /// Folds one more row of the same description into its extremes. Comparisons are strict, so
        /// on equal values the earlier row stays. Example: values 5, 9, 9, 2 keep the first 9 as
        /// maximum and 2 as minimum. MinUtc and MaxUtc widen to cover the row's time.
        /// </summary>
        private static void CheckMinMaxRow(MeasGroupSet.LoggerValuesRow Row, int Index,
            MeasGroupSet.MinValuesRow MinRow, MeasGroupSet.MaxValuesRow MaxRow,
            ref DateTime MinUtc, ref DateTime MaxUtc)
        {
            if (Row.UTC < MinUtc)
            {
                MinUtc = Row.UTC;
            }
            if (Row.UTC > MaxUtc)
            {
                MaxUtc = Row.UTC;
            }

            if (MaxRow.Value < Row.Value)
            {
                MaxRow.Description = Row.Description;
                MaxRow.UTC = Row.UTC;
                MaxRow.Value = Row.Value;
                MaxRow.Unit = Row.Unit;
                MaxRow.RowIndex = Index;
            }
            if (MinRow.Value > Row.Value)
            {
                MinRow.Description = Row.Description;
                MinRow.UTC = Row.UTC;
                MinRow.Value = Row.Value;
                MinRow.Unit = Row.Unit;
                MinRow.RowIndex = Index;
            }
        }

        /// <summary>
        /// Adds the pair only for a description not yet in ColumnList, so each description has at
        /// most one max and one min row, added at the same position in both tables.
        /// </summary>
        private static void AddMinMaxToTable(MeasGroupSet ds, MeasGroupSet.MinValuesRow MinRow,
            MeasGroupSet.MaxValuesRow MaxRow, List<string> ColumnList)
        {
            if (ColumnList.IndexOf(MaxRow.Description) >= 0)
            {
                return;
            }
            ColumnList.Add(MaxRow.Description);
            ds.MaxValues.Rows.Add(MaxRow);
            ds.MinValues.Rows.Add(MinRow);
        }

        /// <summary>
        /// Collects the largest and smallest value of each description in DataSource into
        /// ds.MaxValues and ds.MinValues, one pair per description in order of first appearance. A
        /// single pass keeps the current pair; when a description returns after another one, its
        /// existing pair is looked up again. Times can be converted to local time, and pairs of
        /// unreported nodes are then removed.
        /// </summary>
        public static void GetMinMaxTable(MeasGroupSet ds, MeasGroupSet.LoggerValuesDataTable DataSource,
            MeasNode Root, bool ToLocalTime)
        {
            ds.MaxValues.Rows.Clear();
            ds.MinValues.Rows.Clear();

            MeasGroupSet.MaxValuesRow MaxRow = null;
            MeasGroupSet.MinValuesRow MinRow = null;
            DateTime MinUtc = DateTime.Now;
            DateTime MaxUtc = TimeZoneClass.DateTime1970;

            List<string> columns = new List<string>();

            for (int i = 0; i < DataSource.Rows.Count; i++)
            {
                MeasGroupSet.LoggerValuesRow Row = (MeasGroupSet.LoggerValuesRow)DataSource.Rows[i];
                // First row: start the first pair.
                if (MaxRow == null)
                {
                    MaxRow = (MeasGroupSet.MaxValuesRow)ds.MaxValues.NewRow();
                    MinRow = (MeasGroupSet.MinValuesRow)ds.MinValues.NewRow();
                    CopyRowToMinMax(Row, i, MinRow, MaxRow);
                    AddMinMaxToTable(ds, MinRow, MaxRow, columns);
                    continue;

                }
                // Same description as the current pair: update it.
                if (MaxRow.Description == Row.Description)
                {
                    CheckMinMaxRow(Row, i, MinRow, MaxRow, ref MinUtc, ref MaxUtc);
                    continue;
                }
                // A description seen before but not current: find its pair among the existing rows
                // and update it.
                if (columns.IndexOf(Row.Description) >= 0)
                {
                    MaxRow = null;
                    MinRow = null;
                    foreach (MeasGroupSet.MaxValuesRow max in ds.MaxValues.Rows)
                    {
                        if (max.Description == Row.Description)
                        { MaxRow = max; }
                    }
                    foreach (MeasGroupSet.MinValuesRow min in ds.MinValues.Rows)
                    {
                        if (min.Description == Row.Description)
                        { MinRow = min; }
                    }
                    CheckMinMaxRow(Row, i, MinRow, MaxRow, ref MinUtc, ref MaxUtc);
                    continue;
                }
                // Reaching here means the description is new, so a fresh pair starts with this
                // row.
                if ((MaxRow.Description != Row.Description) ||
                    (i + 1 == DataSource.Rows.Count))
                {
                    MaxRow = (MeasGroupSet.MaxValuesRow)ds.MaxValues.NewRow();
                    MinRow = (MeasGroupSet.MinValuesRow)ds.MinValues.NewRow();
                    CopyRowToMinMax(Row, i, MinRow, MaxRow);
                    AddMinMaxToTable(ds, MinRow, MaxRow, columns);
                }
            }

            if (ToLocalTime)
            {
                foreach (MeasGroupSet.MaxValuesRow row in ds.MaxValues.Rows)
                {
                    row.UTC = TimeZoneClass.GetLocalTime(row.UTC);
                }
                foreach (MeasGroupSet.MinValuesRow row in ds.MinValues.Rows)
                {
                    row.UTC = TimeZoneClass.GetLocalTime(row.UTC);
                }
            }

            // Pairs of unreported nodes are removed only after every row has been processed.
            RemoveUnusedMinMaxValues(ds, Root);
        }

        /// <summary>
        /// Chooses one scale factor and prefix per MaxValues row, in row order, from the maximum
        /// value alone. Example: 2500 gives 1000 and k, 2500000 gives 1e6 and M, 3e9 gives 1e9 and
        /// G; values below 1000, or any value when EnableScale is false, give 1 and an empty
        /// prefix. A large negative minimum does not affect the choice.
        /// </summary>
        public static void GetScaleFactors(MeasGroupSet ds, List<double> ScaleFactors,
            List<string> UnitFactors, Boolean EnableScale)
        {
            ScaleFactors.Clear();
            UnitFactors.Clear();

            for (int index = 0; index < ds.MaxValues.Rows.Count; index++)
            {
                double ScaleFactor = 1.0;
                string UnitFactor = string.Empty;
                MeasGroupSet.MaxValuesRow maxRow = (MeasGroupSet.MaxValuesRow)ds.MaxValues.Rows[index];
                if (EnableScale && (maxRow.Value >= 1000.0))
                {
                    if (maxRow.Value < 1000000)
                    {
                        ScaleFactor = 1e3;
                        UnitFactor = "k";
                    }
                    else
                        if (maxRow.Value < 1000000000)
                    {
                        ScaleFactor = 1e6;
                        UnitFactor = "M";
                    }
                    else
                    {
                        ScaleFactor = 1e9;
                        UnitFactor = "G";
                    }
                }
                ScaleFactors.Add(ScaleFactor);
                UnitFactors.Add(UnitFactor);
            }
        }

        /// <summary>
        /// Cuts to three decimals toward zero, without rounding. Example: 1.23456 gives 1.234 and
        /// -1.23456 gives -1.234.
        /// </summary>
        private static double Trunc3(double Value)
        {
            return Math.Truncate(Value * 1000) / 1000;
        }

        /// <summary>
        /// Applies the factors from GetScaleFactors, first to the MinValues and MaxValues rows in
        /// place, then to each DataSource row, which is copied into ds.LoggerValues with the scaled
        /// value and the prefixed unit. Rows whose description is not among the column names for
        /// ContentType are skipped. Example: 2500 with factor 1000 and prefix k becomes 2.5, with k
        /// put before the unit.
        /// </summary>
        public static void ScaleLoggerTable(MeasGroupSet ds, MeasNode Root,
            List<Double> ScaleFactors, List<string> UnitFactors,
            MeasGroupSet.LoggerValuesDataTable DataSource,
            MeasNode.ContentType ContentType)
        {
            // Index i addresses the same position in ScaleFactors, UnitFactors, MaxValues and
            // MinValues, so those must still match in length and order.
            for (int index = 0; index < ScaleFactors.Count; ++index)
            {
                MeasGroupSet.MaxValuesRow maxRow = (MeasGroupSet.MaxValuesRow)ds.MaxValues.Rows[index];
                MeasGroupSet.MinValuesRow minRow = (MeasGroupSet.MinValuesRow)ds.MinValues.Rows[index];
                maxRow.Value = Trunc3(maxRow.Value / ScaleFactors[index]);
                minRow.Value = Trunc3(minRow.Value / ScaleFactors[index]);
                maxRow.Unit = UnitFactors[index] + maxRow.Unit;
                minRow.Unit = UnitFactors[index] + minRow.Unit;
            }

            string LastDescription = string.Empty;
            int LastIndex = 0;
            List<string> newColumnList = new List<string>();
            List<string> columnList = MeasNode.GetColumnNames(Root, ContentType);

            Boolean utc0available = true;
            for (int i = 0; i < DataSource.Rows.Count; i++)
            {
                MeasGroupSet.LoggerValuesRow orgRow = (MeasGroupSet.LoggerValuesRow)DataSource.Rows[i];
                MeasGroupSet.LoggerValuesRow loggerRow = (MeasGroupSet.LoggerValuesRow)ds.LoggerValues.NewRow();

                if (columnList.IndexOf(orgRow.Description) < 0)
                {
                    continue;
                }

                // LastIndex, the description's position in the order descriptions first appear
                // among accepted rows, selects the factor, so that order must agree with the
                // MaxValues rows the factors were built from.
                if (i == 0)
                {
                    LastDescription = orgRow.Description;
                    newColumnList.Add(orgRow.Description);
                    LastIndex = 0;
                }
                else
                {
                    if (newColumnList.IndexOf(orgRow.Description) >= 0)
                    {
                        LastIndex = newColumnList.IndexOf(orgRow.Description);
                        LastDescription = orgRow.Description;
                    }
                    else
                        if (LastDescription != orgRow.Description)
                    {
                        LastDescription = orgRow.Description;
                        newColumnList.Add(orgRow.Description);
                        LastIndex = newColumnList.Count - 1;
                    }
                }


                loggerRow.Description = orgRow.Description;
                loggerRow.UTC = orgRow.UTC;
                // Event content scales the Event field instead of Value.
                if (ContentType == MeasNode.ContentType.EVENTS)
                {
                    loggerRow.Value = Trunc3(orgRow.Event / ScaleFactors[LastIndex]);
                }
                else
                {
                    loggerRow.Value = Trunc3(orgRow.Value / ScaleFactors[LastIndex]);
                }

                loggerRow.Unit = UnitFactors[LastIndex] + orgRow.Unit;
                // UTC0 is copied while it can be; the first failure turns copying off for the
                // remaining rows instead of raising.
                try
                {
                    if (utc0available)
                    {
                        loggerRow.UTC0 = orgRow.UTC0;
                    }
                }
                catch
                {
                    utc0available = false;
                }
                ds.LoggerValues.Rows.Add(loggerRow);
            }
        }

        /// <summary>
        /// CAM and APLUS get their own quantity type subclasses; any other device type gets the
        /// base type.
        /// </summary>
        public static MeasuredQuantityType CreateMeasuredQuantityType(DeviceTypeEnum DeviceType)
        {
            switch (DeviceType)
            {
                case DeviceTypeEnum.CAM:
                    return new Cam.CamMeasuredQuantityType();
                case DeviceTypeEnum.APLUS:
                    return new Aplus.AplusMeasuredQuantityType();
                default:
                    return new MeasuredQuantityType();
            }
        }
    }
}
