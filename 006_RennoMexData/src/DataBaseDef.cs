namespace RennoMex.Data
{
    /// <summary>
    /// Column names shared by the logger tables and the SQL that WhereClause builds.
    /// </summary>
    public static class DataBaseDef
    {
        /// <summary>
        /// Time stamp of a row (start of a config period in config tables)
        /// </summary>
        public const string UTC = "UTC";
        /// <summary>
        /// Alias of the first time stamp of a time range
        /// </summary>
        public const string Start = "Start";
        /// <summary>
        /// Alias of the last time stamp of a time range
        /// </summary>
        public const string Stop = "Stop";
        /// <summary>
        /// End of a config period in config tables
        /// </summary>
        public const string TimeEnd = "TimeEnd";
        /// <summary>
        /// Output number of alarms and events
        /// </summary>
        public const string Event = "Event";
        /// <summary>
        /// Unit of a value
        /// </summary>
        public const string Unit = "Unit";
        /// <summary>
        /// Reference time stamp of a matrix row
        /// </summary>
        public const string UTC0 = "UTC0";
    }
}
