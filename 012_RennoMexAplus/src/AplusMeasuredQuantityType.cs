using System;
using RennoMex.CommonLib;
using RennoMex.Device;

namespace RennoMex.Aplus
{
    /// <summary>
    /// Measured quantity of an APLUS. The codes are the MeasVals values its logger files name in
    /// their header.
    /// </summary>
    public class AplusMeasuredQuantityType : MeasuredQuantityType
    {
        private string shortdescription;

        public override DeviceTypeEnum DeviceType { get { return DeviceTypeEnum.APLUS; } }

        /// <summary>
        /// The meters of block 0x210000 (Pin .. Q3indcap).
        /// </summary>
        public override Boolean IsMeter
        {
            get
            {
                MeasVals code = (MeasVals)measuredquantitycode;
                return code >= MeasVals.Pin && code <= MeasVals.Q3indcap;
            }
        }

        /// <summary>
        /// The MeasVals name of the code, unless a name was set (the event types' texts).
        /// </summary>
        public override string ShortDescription
        {
            get { return shortdescription ?? ((MeasVals)measuredquantitycode).ToString(); }
            set { shortdescription = value; }
        }

        public override string Attribute { get { return ShortDescription; } }

        public override string FullDescription
        {
            get { return measuredquantitycode == 0 ? "---" : ShortDescription; }
        }

        /// <summary>
        /// Meters in kWh or kVarh, the electrical values in their SI unit, factors without unit.
        /// </summary>
        public override UnitType GetMeasUnit()
        {
            if (measuredquantitycode == 0)
            {
                return UnitType.None;
            }
            string name = ((MeasVals)measuredquantitycode).ToString();
            if (IsMeter)
                return name.StartsWith("P") ? UnitType.kWh : UnitType.kVarh;
            return GetElectricalUnit(name);
        }
    }
}
