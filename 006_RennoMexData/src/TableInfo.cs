/*
 * Describes one device table and builds its database name from the device type, parameter type,
 * device group, identification and name. The name is used as the key in database and cache
 * lookups. An ApplicationType other than TableTypes.None replaces that scheme with the enum name.
 * Instances can be copied and filled from a row read from the database.
 */
namespace RennoMex.Data
{
	using System;
	using System.Globalization;
	using System.Data;
	using RennoMex.CommonLib;

	#region TableInfo
	[Serializable]
	public class TableInfo
	{
        #region Fields

		public static StopWatch TableNameWatch = new StopWatch();

        private string name = string.Empty;
        private CommonLib.DeviceTypeEnum devicetype;
		private string devicedescription = string.Empty;
        private DatenTypeEnum parametertype;
        private ParameterGroupEnum devicespecific;
        private uint identification;
        /// <summary>
        /// Holds a TableTypes value stored as an int. The default of 0 gives the device-based
        /// naming only if TableTypes.None has the value 0.
        /// </summary>
        private int applicationtype;

        #endregion
        #region Properties

		/// <summary>
		/// When true, the device-based name gets ".csv" appended. DataBase.TableExists sets it for
		/// the CSV provider.
		/// </summary>
		public bool CSV { get; set; }

        public CommonLib.DeviceTypeEnum DeviceType
        {
            get { return this.devicetype; }
            set { this.devicetype = value; }
        }


        public DatenTypeEnum ParameterType
        {
            get { return this.parametertype; }
            set { this.parametertype = value; }
        }


        public ParameterGroupEnum DeviceSpecific
        {
            get { return this.devicespecific; }
            set { this.devicespecific = value; }
        }

        [CLSCompliant(false)]
        public uint Identification
        {
            get { return this.identification; }
            set { this.identification = value; }
        }


        public int ApplicationType
        {
            get { return this.applicationtype; }
            set { this.applicationtype = value; }
        }
        
        public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

        public string DeviceDescription
        {
            get { return this.devicedescription; }
            set { this.devicedescription = value; }
        }

		/// <summary>
		/// Reads true only when all three selectors hold their "any" values. Setting false does
		/// nothing, and setting true resets all three.
		/// </summary>
		public bool EveryThing
		{
			get 
			{ 
				if (this.DeviceType == 0 && 
					this.ParameterType == DatenTypeEnum.NOD && 
					this.DeviceSpecific == ParameterGroupEnum.NONE)
					return true;

				return false;
			}

			set 
			{
				if (!value)
					return;

				this.DeviceType = 0;
				this.ParameterType = DatenTypeEnum.NOD;
				this.DeviceSpecific = ParameterGroupEnum.NONE;
			}
		}
        #endregion
        #region Construction

		public TableInfo()
		{
		}
		
		/// <summary>
		/// The copy does not include ApplicationType, so the new object is named in the
		/// device-based way unless ApplicationType is set afterwards.
		/// </summary>
		public TableInfo(TableInfo tblSource)
		{
			this.BaseCopyPars(tblSource);
		}

		public static TableInfo NewTable(TableTypes tableType)
		{
			TableInfo tblInfo = new TableInfo();
			tblInfo.ApplicationType = (int)tableType;
			return tblInfo;
		}
        #endregion
        #region Methods
        /// <summary>
        /// True if any one of the three identifying values is zero.
        /// </summary>
        public bool ContainsZero()
        {
            if (this.DeviceType == 0
                || this.DeviceSpecific == 0
                || this.Identification == 0)
                return true;
            return false;
        }

        /// <summary>
		/// Copies the device information only from the source table
		/// </summary>
		/// <param name="tblSource">Source Table</param>
		public void BaseCopyPars(TableInfo tblSource)
		{
			this.DeviceSpecific = tblSource.DeviceSpecific;
			this.DeviceType = tblSource.DeviceType;
			this.Identification = tblSource.Identification;
			this.Name = tblSource.Name;
			this.ParameterType = tblSource.ParameterType;
			this.DeviceDescription = tblSource.DeviceDescription;

			this.CSV = tblSource.CSV;
		}

        public string GetTableNameFromInfo()
        {
			TableNameWatch.Continue();
            string rest = string.Empty;
            TableTypes apptyp = (TableTypes)this.ApplicationType;
            // For None the parts are joined with underscores. For example, ParameterType NOD,
            // DeviceSpecific ALARMS, Identification 7 and Name "x" give
            // "<DeviceType>_NOD_ALARMS_7_x", plus ".csv" when CSV is set. Any other type returns
            // its enum name alone.
            switch (apptyp)
            {
                case TableTypes.None:

                    rest = this.devicetype.ToString() + "_";
                    rest += this.parametertype.ToString().ToUpper(CultureInfo.CurrentCulture) + "_";
                    rest += this.devicespecific.ToString().ToUpper(CultureInfo.CurrentCulture) + "_";
                    rest += this.Identification.ToString(CultureInfo.CurrentCulture) + "_";
                    rest += this.name;

					if (this.CSV)
						rest += ".csv";
                    break;

                default:
                    rest = apptyp.ToString();
                    break;
            }
			TableNameWatch.Stop();
            return rest;
        }

		/// <summary>
		/// Gets the Table Info from a DataRow.  This is used during a database read.  (Not Writing the rows).
		/// </summary>
		/// <param name="dataRow">Data Row</param>
		public void GetInfoFromRow(DataRow dataRow)
		{
			// The row's columns must exist and have types that unbox to these casts.
			// Identification is stored as an int and converted to uint. ApplicationType and CSV
			// are left unchanged.
			this.devicetype = (CommonLib.DeviceTypeEnum)dataRow["DeviceType"];
			this.parametertype = (DatenTypeEnum)dataRow["ParType"];
			this.devicespecific = (ParameterGroupEnum)dataRow["DeviceSpecific"];
			this.identification = (uint)((int)dataRow["Identification"]);
			this.name = (string)dataRow["Descr"];
			this.DeviceDescription = (string)dataRow["FullName"];
		}
        #endregion
    }
	#endregion
}
