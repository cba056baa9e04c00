using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RennoMex.Data
{
	/// <summary>
	/// Defines the data type enum
	/// </summary>
	public enum DatenTypeEnum
	{
		/// <summary>
		/// Nonius
		/// </summary>
		NOD = 0,
		/// <summary>
		/// ConFiG
		/// </summary>
		CFG = 1,
		/// <summary>
		/// VISual
		/// </summary>
		VIS = 2,
		/// <summary>
		/// LOG
		/// </summary>
		LOG = 3,
		/// <summary>
		/// LOGger INTerval data
		/// </summary>
		LOGINT = 4,
	}

	/// <summary>
	/// Defines the available providers
	/// </summary>
	public enum ProviderTypeEnum 
	{
		/// <summary>
		/// No provider
		/// </summary>
		None        = 0,
		/// <summary>
		/// For old matrix data base
		/// </summary>
		[XmlEnum(Name = "ACCESS")]
		Access      = 1,
		/// <summary>
		/// For the new matrix  data base
		/// </summary>
		SqlClient   = 2,
		/// <summary>
		/// Internel MySql provider
		/// </summary>
        MySql       = 3,
		/// <summary>
		/// Odbc provider
		/// </summary>
        MySql_Odbc  = 4,
		/// <summary>
		/// For FireBird data base
		/// </summary>
        FireBird    = 5,
		/// <summary>
		/// For paradox data base
		/// </summary>
        Paradox     = 6,
		/// <summary>
		/// For postgre data base
		/// </summary>
        Postgre     = 7,
		/// <summary>
		/// For excel
		/// </summary>
        Excel       = 8,
		/// <summary>
		/// The oracle client, don't think it is usable because must install by yourself
		/// </summary>
        OracleClient= 9,
        /// <summary>
        /// To open CSV files
        /// </summary>
        CSV         = 10
	};

	/// <summary>
	/// Defines the parameter list used in the SelectMinMaxDataTable class
	/// </summary>
	public enum ParameterGroupEnum
	{
		/// <summary>
		/// Parameters not defined
		/// </summary>
		NONE = 0,
		/// <summary>
		/// Device's parameters
		/// </summary>
		DEVICE = 1,
		/// <summary>
		/// Device's measured parameters
		/// </summary>
		MEAS = 2,
		/// <summary>
		/// Device's minimum maximum parameters
		/// </summary>
		MINMAX = 3,
		/// <summary>
		/// Device's mean parameters
		/// </summary>
		MEAN = 4,
		/// <summary>
		/// Device's harmonic parameters
		/// </summary>
		HARM = 5,
		/// <summary>
		/// Device's harmonic maximum parameters
		/// </summary>
		HARMMAX = 6,
		/// <summary>
		/// Device's meters parameters
		/// </summary>
		METERS = 7,
		/// <summary>
		/// Device's mean per minute parameters
		/// </summary>
		MEAN1 = 8,
		/// <summary>
		/// Device's mean per day parameters
		/// </summary>
		MEAN2 = 9,
		/// <summary>
		/// Device's alarms
		/// </summary>
		ALARMS = 10,
		/// <summary>
		/// Device's events
		/// </summary>
		EVENTS = 11,
		/// <summary>
		/// Device's operator's infos (for mean per day only)
		/// </summary>
		OPERATOR = 12,
		/// <summary>
		/// Rrserved
		/// </summary>
		CALCULATE = 13,
		/// <summary>
		/// Reserved
		/// </summary>
		SELECTED = 14,
		/// <summary>
		/// Selected device's minimum maximum parameters
		/// </summary>
		SELMINMAX = 15,
		/// <summary>
		/// Selected device's meter values
		/// </summary>
		SELMETER = 16,
		/// <summary>
		/// Selected device's operator's infos (for mean per day only)
		/// </summary>
		SELOPERATOR = 17,
		/// <summary>
		/// Reserved
		/// </summary>
		CONFIG = 18,
		/// <summary>
		/// Disturbance 
		/// </summary>
		DISTURB = 19,
		/// <summary>
		/// Obsolete
		/// </summary>
		SELEVENT = 20,
		/// <summary>
		/// Device logger
		/// </summary>
		LogDev = 21,
		/// <summary>
		/// Input/output logger
		/// </summary>
		LogIO = 22,
		/// <summary>
		/// Parameter logger
		/// </summary>
		LogParam = 23,
		/// <summary>
		/// Interval data logger
		/// </summary>
		LogIntDat = 24,
		/// <summary>
		/// Daylight saving time logger
		/// </summary>
		Dlst = 25,
		/// <summary>
		/// Daylight saving time data logger
		/// </summary>
		DlstDat = 26,
		/// <summary>
		/// First setpoint
		/// </summary>
		Setpoint1 = 27,
		/// <summary>
		/// Second setpoint
		/// </summary>
		Setpoint2 = 28,
		/// <summary>
		/// Guard setpoint
		/// </summary>
		GuardSetpoint = 29,
		/// <summary>
		/// Correction value
		/// </summary>
		Correction = 30,
		/// <summary>
		/// Limit of measured value 1
		/// </summary>
		Gw_M1 = 31,
		/// <summary>
		/// Limit of measured value 2
		/// </summary>
		Gw_M2 = 32,
		/// <summary>
		/// Limit of measured value 3
		/// </summary>
		Gw_M3 = 33,
		/// <summary>
		/// Remote U1
		/// </summary>
		RemoteU1 = 34,
		/// <summary>
		/// Remote U2
		/// </summary>
		RemoteU2 = 35,
		/// <summary>
		/// Remote U3
		/// </summary>
		RemoteU3 = 36,
		/// <summary>
		/// Temperature t1 (analyzer)
		/// </summary>
		TEMP1 = 37,
		/// <summary>
		/// Temperature t2 (analyzer)
		/// </summary>
		TEMP2 = 38,
		/// <summary>
		/// Temperature values
		/// </summary>
		TEMPERATURE = 39,
		/// <summary>
		/// Cooling
		/// </summary>
		COOLING = 40,
		/// <summary>
		/// Volume meter
		/// </summary>
		VOLUME = 41,
		/// <summary>
		/// Impulses and frequency
		/// </summary>
		IMPULSEFREQUENCY = 42,
		/// <summary>
		/// Analog values
		/// </summary>
		ANALOG = 43,
		/// <summary>
		/// Raw data
		/// </summary>
		RAWDATA = 44,
		/// <summary>
		/// Probe
		/// </summary>
		PROBE = 45,
		/// <summary>
		/// Binary values
		/// </summary>
		BINARY = 46,
		/// <summary>
		/// Digital values
		/// </summary>
		DIGITAL = 47,
		/// <summary>
		/// Freezer t1 (root info)
		/// </summary>
		COOLING1 = 48,
		/// <summary>
		/// Freezer t2 (root info)
		/// </summary>
		COOLING2 = 49,
		/// <summary>
		/// Cpu (root info)
		/// </summary>
		CPU = 50,
		/// <summary>
		/// Incubation air (root info)
		/// </summary>
		INCUBATION = 51,
		/// <summary>
		/// Centrifuge (root info)
		/// </summary>
		CPT = 52,
		/// <summary>
		/// Humidity (root info)
		/// </summary>
		HUMIDITY = 53,
		/// <summary>
		/// Vacuum (root info)
		/// </summary>
		VACUUM = 54,
		/// <summary>
		/// CO2 (root info)
		/// </summary>
		CO2 = 55
	};

    /// <summary>
    /// Lists the table types
    /// </summary>
    public enum TableTypes
    {
        /// <summary>
        /// Not set
        /// </summary>
        None=0,
        /// <summary>
        /// The dictionnary
        /// </summary>
        Dictionary = 1,
        /// <summary>
        /// The energy groups
        /// </summary>
        EnergyGroupParamDef,
        /// <summary>
        /// The energy consumers needed to calculate consumption
        /// </summary>
        EnergyGroupDef,
        /// <summary>
        /// The Consumer for a specified energy
        /// </summary>
        Consumer,
        /// <summary>
        /// The parameter values that can be summarised
        /// </summary>
        ParamValue,
        /// <summary>
        /// The analyzer's measurands
        /// </summary>
        Measurand,
        /// <summary>
        /// The virtual measurand to integrate an equation in database and csvdata
        /// </summary>
        VirtualMeasurand,
        /// <summary>
        /// The equation for the virtual measurand (SYSTEM, DATASET and FILE)
        /// </summary>
        EquationTokens,
        /// <summary>
        /// The holidays groups
        /// </summary>
        FreeDaysGroup,
        /// <summary>
        /// The tariff group
        /// </summary>
        TariffGroup,
        /// <summary>
        /// The pictures
        /// </summary>
        Pictures=1000
    }
}
