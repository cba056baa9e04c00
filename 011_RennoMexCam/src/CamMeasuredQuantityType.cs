using System;
using RennoMex.CommonLib;
using RennoMex.Device;
using RennoMex.Language;

namespace RennoMex.Cam
{
    /// <summary>
    /// Measured quantity of a CAM. The codes are the MeasVals values; the energy meters are listed
    /// again in MeasuredQuantityCodeEnum in the order of the Meter1..Meter36 columns.
    /// </summary>
    public class CamMeasuredQuantityType : MeasuredQuantityType
    {
        /// <summary>
        /// The 36 energy meters of a CAM, high tariff and low tariff, in column order.
        /// </summary>
        public enum MeasuredQuantityCodeEnum : uint
        {
            HtPin = (uint)MeasVals.HtPin,
            HtPout = (uint)MeasVals.HtPout,
            HtQind = (uint)MeasVals.HtQind,
            HtQcap = (uint)MeasVals.HtQcap,
            HtQin = (uint)MeasVals.HtQin,
            HtQout = (uint)MeasVals.HtQout,
            LtPin = (uint)MeasVals.LtPin,
            LtPout = (uint)MeasVals.LtPout,
            LtQind = (uint)MeasVals.LtQind,
            LtQcap = (uint)MeasVals.LtQcap,
            LtQin = (uint)MeasVals.LtQin,
            LtQout = (uint)MeasVals.LtQout,
            HtFree_1 = (uint)MeasVals.HtFree_1,
            HtFree_2 = (uint)MeasVals.HtFree_2,
            HtFree_3 = (uint)MeasVals.HtFree_3,
            HtFree_4 = (uint)MeasVals.HtFree_4,
            HtFree_5 = (uint)MeasVals.HtFree_5,
            HtFree_6 = (uint)MeasVals.HtFree_6,
            HtFree_7 = (uint)MeasVals.HtFree_7,
            HtFree_8 = (uint)MeasVals.HtFree_8,
            HtFree_9 = (uint)MeasVals.HtFree_9,
            HtFree_10 = (uint)MeasVals.HtFree_10,
            HtFree_11 = (uint)MeasVals.HtFree_11,
            HtFree_12 = (uint)MeasVals.HtFree_12,
            LtFree_1 = (uint)MeasVals.LtFree_1,
            LtFree_2 = (uint)MeasVals.LtFree_2,
            LtFree_3 = (uint)MeasVals.LtFree_3,
            LtFree_4 = (uint)MeasVals.LtFree_4,
            LtFree_5 = (uint)MeasVals.LtFree_5,
            LtFree_6 = (uint)MeasVals.LtFree_6,
            LtFree_7 = (uint)MeasVals.LtFree_7,
            LtFree_8 = (uint)MeasVals.LtFree_8,
            LtFree_9 = (uint)MeasVals.LtFree_9,
            LtFree_10 = (uint)MeasVals.LtFree_10,
            LtFree_11 = (uint)MeasVals.LtFree_11,
            LtFree_12 = (uint)MeasVals.LtFree_12
        }

        public override DeviceTypeEnum DeviceType { get { return DeviceTypeEnum.CAM; } }

        /// <summary>
        /// The tariff meters (HtPin .. LtFree_12) and the meters of block 0x210000 (Pin .. Q3indcap).
        /// </summary>
        public override Boolean IsMeter
        {
            get
            {
                MeasVals code = (MeasVals)measuredquantitycode;
                return (code >= MeasVals.HtPin && code <= MeasVals.LtFree_12) ||
                    (code >= MeasVals.Pin && code <= MeasVals.Q3indcap);
            }
        }

        private string shortdescription;

        /// <summary>
        /// The MeasVals name of the code, unless a name was set (the event types' texts).
        /// </summary>
        public override string ShortDescription
        {
            get { return shortdescription ?? ((MeasVals)measuredquantitycode).ToString(); }
            set { shortdescription = value; }
        }

        public override string Attribute { get { return ShortDescription; } }

        /// <summary>
        /// The tariff meters carry their tariff's word, for example "HtPin (high tariff)".
        /// </summary>
        public override string FullDescription
        {
            get
            {
                if (measuredquantitycode == 0)
                {
                    return "---";
                }
                string name = ShortDescription;
                if (IsMeter && (name.StartsWith("Ht") || name.StartsWith("Lt")))
                {
                    TariffType tariff = name.StartsWith("Ht") ? TariffType.HI : TariffType.LO;
                    name += " (" + Sprache.GetWord(tariff == TariffType.HI ? LanguageIds.HighTariffText : LanguageIds.LowTariffText) + ")";
                }
                return name;
            }
        }

        /// <summary>
        /// The unit follows the quantity's name: meters in kWh or kVarh, the electrical values in
        /// their SI unit, factors and free meters without unit.
        /// </summary>
        public override UnitType GetMeasUnit()
        {
            if (measuredquantitycode == 0)
            {
                return UnitType.None;
            }
            string name = ((MeasVals)measuredquantitycode).ToString();
            if (IsMeter)
            {
                string quantity = (name.StartsWith("Ht") || name.StartsWith("Lt")) ? name.Substring(2) : name;
                if (quantity.StartsWith("Free"))
                    return UnitType.NoUnit;
                return quantity.StartsWith("P") ? UnitType.kWh : UnitType.kVarh;
            }
            return GetElectricalUnit(name);
        }
    }
}
