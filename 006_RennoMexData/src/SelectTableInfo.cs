namespace RennoMex.Data
{
    using System;
    using System.Collections.Generic;
    using RennoMex.CommonLib;

    /// <summary>
    /// Select Table Info for Log file reading
    /// </summary>
    public class SelectTableInfo : TableInfo
    {
        private string description = string.Empty;

        /// <summary>
        /// Both lists start non-null from the parameterless constructor, and CopyPars creates them
        /// if they are null.
        /// </summary>
        private List<string> columnnames; // column(s) from table to return
        private DateTime starttime;       // start time of log file look up
        private DateTime stoptime;        // stop time of log file look up
        private string unit;              // Units that should be returned, Device Units, SI Units, Imperial Units
        /// <summary>
        /// This defaults to "UTC". The value is kept as a string and is not checked here.
        /// </summary>
        private string orderby = "UTC";             // "UTC" or "LogIndex" (order to be returned
        private int logicnumber = 0;     // Logic Number of device that it was sent from.
        private List<string> configlist;  // List of ini files used while selecing channels in the log.

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        /// <summary>
        /// Gets or sets a list of empty column names.
        /// </summary>
        public List<string> ColumnNames
        {
            get { return this.columnnames; }
            set { this.columnnames = value; }
        }

        /// <summary>
        /// Gets or sets the start DateTime.
        /// </summary>
        public DateTime StartDateTime
        {
            get { return this.starttime; }
            set { this.starttime = value; }
        }

        /// <summary>
        /// Gets or sets the stop DateTime.
        /// </summary>
        public DateTime StopDateTime
        {
            get { return this.stoptime; }
            set { this.stoptime = value; }
        }

        /// <summary>
        /// Gets or sets the unit.
        /// </summary>
        public string Unit
        {
            get { return this.unit; }
            set { this.unit = value; }
        }

        /// <summary>
        /// Gets or sets the order by "UTC" or "LogIndex".
        /// </summary>
        public string OrderBy
        {
            get { return this.orderby; }
            set { this.orderby = value; }
        }

        /// <summary>
        /// Gets or sets the logic number Id.
        /// </summary>
        public int LogicNumber
        {
            get { return this.logicnumber; }
            set { this.logicnumber = value; }
        }

        /// <summary>
        /// Gets or sets the time interval in seconds that needs to occur before writing the log as a
        /// function increments in the UTC clock. if 1/Hz is larger than this selected
        /// 1/Hz then the loop rate will throttle
        /// </summary>
        public TimeSpan LoggerInterval { get; set; }

        /// <summary>
        /// Gets or sets the list of ini files used while selecing channels in the log.
        /// </summary>
        public List<string> ConfigList
        {
            get { return this.configlist; }
            set { this.configlist = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectTableInfo"/> class.
        /// </summary>
        public SelectTableInfo()
        {
            this.configlist = new List<string>();
            this.columnnames = new List<string>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectTableInfo"/> class.
        /// </summary>
        /// <param name="sourceInfo">The source info object.</param>
        public SelectTableInfo(TableInfo sourceInfo)
            : this()
        {
            this.CopyPars(sourceInfo);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectTableInfo"/> class.
        /// </summary>
        /// <param name="sourceInfo">The source info object.</param>
        public SelectTableInfo(SelectTableInfo sourceInfo)
        {
            this.CopyPars(sourceInfo);
        }

        /// <summary>
        /// Copies parameters from TableInfo.
        /// </summary>
        /// <param name="sourceInfo">The source info object.</param>
        public void CopyPars(TableInfo sourceInfo)
        {
            // The base fields are copied first, then the fields specific to this class.
            this.BaseCopyPars(sourceInfo);

            // A plain TableInfo has only the base fields, so nothing more is copied from it.
            SelectTableInfo sourceTable = sourceInfo as SelectTableInfo;
            if (sourceTable == null)
            {
                return;
            }

            this.description = sourceTable.description;

            this.StartDateTime = sourceTable.StartDateTime;
            this.StopDateTime = sourceTable.StopDateTime;
            this.Unit = sourceTable.Unit;
            this.OrderBy = sourceTable.OrderBy;
            this.LogicNumber = sourceTable.LogicNumber;
            this.LoggerInterval = sourceTable.LoggerInterval;

            // The list is created only when it is missing, so the same list object is kept across
            // repeated copies.
            if (this.columnnames == null)
            {
                this.columnnames = new List<string>();
            }
            // The list is cleared and then refilled, so the result is a separate copy. Later
            // changes to the source list do not show up here.
            this.columnnames.Clear();
            // This throws if the source's list is null. The lists from the parameterless
            // constructor never are.
            foreach (string name in sourceTable.columnnames)
            {
                this.columnnames.Add(name);
            }

            if (this.configlist == null)
            {
                this.configlist = new List<string>();
            }
            this.configlist.Clear();
            foreach (string name in sourceTable.configlist)
            {
                this.configlist.Add(name);
            }
        }
    }
}
