/*
 * Describes a measured quantity by a numeric code and derives its unit from that code. Setting
 * MeasuredQuantityCode stores the code and at once recomputes the unit through the virtual
 * GetMeasUnit, which the base class answers with UnitType.None. The description properties also
 * return defaults here. Instances come from the static Create delegate, which has to be assigned
 * before CreateMeasuredQuantityType is called.
 */
using System;
using RennoMex.Data;
using RennoMex.Interface;
using System.Windows.Forms;

namespace RennoMex.Device
{
    public class MeasuredQuantityType
    {

        protected UInt32 measuredquantitycode;
        protected bool energyunit;
        protected UnitType unitcode;
        public UnitType UnitCode { get { return unitcode; } }
        public string UnitString { get { return MeasUnits.GetUnitString(unitcode); } }

        public virtual RennoMex.CommonLib.DeviceTypeEnum DeviceType { get { return RennoMex.CommonLib.DeviceTypeEnum.METER; } }
        public virtual Boolean IsMeter { get { return false; } }

        /// <summary>
        /// CreateMeasuredQuantityType only invokes this delegate, so while it is null that call
        /// throws NullReferenceException.
        /// </summary>
        public static CreateMeasuredQuantityTypeDelegate Create;

        public MeasuredQuantityType()
        {

        }

        //Bool EnergyUnit
        //gibt an, dass es sich um eine Einheit bezgl. Wh handelt d.h. statt VA wird hier VAh etc. verwendet
        public bool EnergyUnit
        {
            get { return energyunit; }
            set { energyunit = value; }
        }

        public static MeasuredQuantityType CreateMeasuredQuantityType(RennoMex.CommonLib.DeviceTypeEnum DeviceType)
        {
            return Create(DeviceType);
        }

        // Messgröße über Bustyp-Descriptor
        public virtual UInt32 MeasuredQuantityCode
        {
            get { return measuredquantitycode; }
            set
            {
                // The code is stored before GetMeasUnit runs, so an override that reads
                // measuredquantitycode sees the new value.
                measuredquantitycode = value;
                unitcode = GetMeasUnit();
            }
        }
        public virtual string ShortDescription { get { return measuredquantitycode.ToString(); } set { } }
        public virtual string FullDescription { get { return string.Empty; } }
        public virtual string GroupString { get { return string.Empty; } }
        public virtual string Attribute { get { return string.Empty; } }
        public virtual UnitType GetMeasUnit() { return UnitType.None; }

        /// <summary>
        /// The unit of an electrical value by the name the devices give it (U1N, I1, PF, THDU1, ...).
        /// </summary>
        protected static UnitType GetElectricalUnit(string name)
        {
            // The prefix tests run before the first-letter switch because these names would
            // otherwise match a letter: Unb1 would give Voltage through 'U', PF1 RealPower through
            // 'P' and QF ReactivePower through 'Q'. THD and Unb combine the NoUnit and NonePercent
            // flags.
            if (name.StartsWith("THD") || name.StartsWith("Unb"))
                return UnitType.NoUnit | UnitType.NonePercent;
            if (name.StartsWith("Ain"))
                return UnitType.NoUnit;
            if (name.StartsWith("PF") || name.StartsWith("QF") || name.StartsWith("LF"))
                return UnitType.PowerFactor;
            // Only the first character decides here, so I1 and IN both give Current, and any other
            // letter gives Unknown. An empty name gets past the StartsWith tests and throws
            // IndexOutOfRangeException at name[0].
            switch (name[0])
            {
                case 'U': return UnitType.Voltage;
                case 'I': return UnitType.Current;
                case 'P': return UnitType.RealPower;
                case 'Q': return UnitType.ReactivePower;
                case 'S': return UnitType.ApparentPower;
                case 'F': return UnitType.Frequency;
                default: return UnitType.Unknown;
            }
        }

    }
}
