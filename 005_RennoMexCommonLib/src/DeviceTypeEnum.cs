/*
 * Declares four independent enums: time zone choice, device kind, time span unit and device
 * option. DeviceTypeEnum numbers are explicit, skip 9 and include 259 for CAM_61850, so code that
 * casts integers back must expect gaps.
 */
namespace RennoMex.CommonLib
{
    public enum TimeZoneType
    {
        LocalTime, Utc,
    }

    public enum DeviceTypeEnum
    {
        NONE = 0,
        VR660 = 1,
        A200R = 2,
        CAM = 3,
        CAM_61850 = 259,
        APLUS = 4,
        V604S = 5,
        TimCenW40x = 6,
        WPD300XREC = 7,
        DataBase = 8,
        MASTER = 10,
        INTERFACE = 11,
        CFI = 12,
        RMOT71 = 13,
        RMOT72 = 14,
        CS_1S = 15,
        FLOW_SENSOR = 16,
        FTC201 = 17,
        METER = 18,
        PcDevice = 19,
        Thermometer = 20,
        DoubleThermometer = 21,
        INCUBATOR = 22,
        T600LOADER = 23,

    }

    public enum TimeSpanType
    {
        None,
        Second,
        Minute,
        Hour,
        Day,
        Week,
        Month,
        Year,
        DayOfWeek
    }

    public enum DeviceOptionEnum
    {
        None,
        IEC61850,
        Dual,
        Isolated
    }
}
