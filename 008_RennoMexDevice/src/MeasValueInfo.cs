/*
 * Holds a measured quantity type together with a unit, a parameter group (subtype) and a tariff,
 * and builds a localized label for a measured value. The constructors either create the quantity
 * type from a device type and a code, copy another instance, or set only the group.
 * NewMeasValueType pairs a group with an existing quantity type. GetTypeDescription chooses a
 * prefix from the group and device type, then appends the quantity's attribute plus tariff text
 * for meters, or its short description otherwise.
 */
using System;
using System.Windows.Forms;
using RennoMex.Data;
using RennoMex.Language;

namespace RennoMex.Device
  {
  public class MeasValueInfo
    {
    /// <summary>
    /// Initialized here so that the default and group-only constructors still yield a non-null
    /// quantity type.
    /// </summary>
    private MeasuredQuantityType measuredquantitytype=new MeasuredQuantityType();
    protected UnitType unit;
    protected ParameterGroupEnum subtype;
    protected TariffType tariff;

    public MeasuredQuantityType MeasuredQuantityType
      {
      get { return measuredquantitytype; }
      set { measuredquantitytype = value; }
      }

    public UnitType Unit
      {
      get { return unit; }
      set { unit = value; }
      }

    public RennoMex.Data.ParameterGroupEnum SubType
      {
      get { return subtype; }
      set { subtype = value; }
      }

    public TariffType Tariff
      {
      get { return tariff; }
      set { tariff = value; }
      }

    public MeasValueInfo()
      {}

    public MeasValueInfo(RennoMex.CommonLib.DeviceTypeEnum DeviceType,uint MeasuredQuantityCode)
      {
      // The code must be set after this assignment; set before it, the code would go to the
      // instance that this line replaces.
      this.MeasuredQuantityType = MeasuredQuantityType.CreateMeasuredQuantityType(DeviceType);
      this.MeasuredQuantityType.MeasuredQuantityCode = MeasuredQuantityCode;
      }

    public MeasValueInfo(MeasValueInfo OriginalInfo)
      {
      // Unit, subtype and tariff are read straight from the original's fields; no new quantity
      // type is created.
      this.MeasuredQuantityType = OriginalInfo.MeasuredQuantityType;
      this.unit = OriginalInfo.unit;
      this.subtype = OriginalInfo.subtype;
      this.tariff = OriginalInfo.tariff;
      }

    /// <summary>
    /// Unit and tariff keep their default values, and the quantity type is the one from the field
    /// initializer.
    /// </summary>
    public MeasValueInfo(ParameterGroupEnum ParameterType)
      {
      subtype = ParameterType;
      }

    public static MeasValueInfo NewMeasValueType(ParameterGroupEnum ParameterGroup,MeasuredQuantityType OldType)
      {
      // Routed through the group-only constructor, so unit and tariff are left at their defaults.
      MeasValueInfo mv = new MeasValueInfo(ParameterGroup);
      mv.MeasuredQuantityType = OldType;
      return mv;
      }

    public virtual string GetTypeString()
      {
      return MeasuredQuantityType.ShortDescription;
      }

    public virtual string GetTypeDescription()
      {
      // A code of 0 yields "---" before the group is looked at.
      if(this.MeasuredQuantityType.MeasuredQuantityCode==0)
        return "---";
      string TypeDesc=string.Empty;
      switch(subtype)
        {
        case RennoMex.Data.ParameterGroupEnum.Setpoint1:
          // For a Setpoint1 on any other device type, no prefix is added and the label starts with
          // GroupString.
          if(this.measuredquantitytype.DeviceType == RennoMex.CommonLib.DeviceTypeEnum.Thermometer)
            {
            TypeDesc = Sprache.GetWord(LanguageIds.Limit) + " t1: ";   //Limit t1: 
            }
          else if(this.measuredquantitytype.DeviceType == RennoMex.CommonLib.DeviceTypeEnum.DoubleThermometer)
            {
            TypeDesc = Sprache.GetWord(LanguageIds.LoLimit) + ": ";   //Lo-Limit: 
            }

          TypeDesc += this.MeasuredQuantityType.GroupString + " ";
          break;
        case RennoMex.Data.ParameterGroupEnum.Setpoint2:
          // The Limit word is used for every device type; only thermometers get the " t2" marker.
          TypeDesc = Sprache.GetWord(LanguageIds.Limit);
          if(this.measuredquantitytype.DeviceType == RennoMex.CommonLib.DeviceTypeEnum.Thermometer)
            {
            TypeDesc += " t2: ";               //Limit t2:
            }
          else
            {
            TypeDesc += ": ";
            }

          TypeDesc += this.MeasuredQuantityType.GroupString + " ";
          break;
        case RennoMex.Data.ParameterGroupEnum.GuardSetpoint:
          TypeDesc = Sprache.GetWord(LanguageIds.Guard) + ": ";     //waeschterlimit:
          TypeDesc += this.MeasuredQuantityType.GroupString + " ";
          break;
        case RennoMex.Data.ParameterGroupEnum.Correction:
          TypeDesc = Sprache.GetWord(LanguageIds.Correction) + ": ";   //Korrektur: 
          TypeDesc += this.MeasuredQuantityType.GroupString + " ";
          break;
        case RennoMex.Data.ParameterGroupEnum.Gw_M1:
					TypeDesc = Sprache.GetWord(LanguageIds.MeasOne) + ": ";   //Messwert 1
          TypeDesc += this.MeasuredQuantityType.GroupString + " ";
					break;
        case RennoMex.Data.ParameterGroupEnum.Gw_M2:
          // Unlike Gw_M1, Gw_M2 and Gw_M3 append no GroupString.
          TypeDesc = Sprache.GetWord(LanguageIds.MeasTwo) + ": ";   //Messwert 2
          break;
        case RennoMex.Data.ParameterGroupEnum.Gw_M3:
          TypeDesc = Sprache.GetWord(LanguageIds.Metal) + ": ";
          break;
        // The remote groups add no prefix, so the label is only the suffix added below.
        case RennoMex.Data.ParameterGroupEnum.RemoteU1:
          break;
        case RennoMex.Data.ParameterGroupEnum.RemoteU2:
          break;
        case RennoMex.Data.ParameterGroupEnum.RemoteU3:
          break;
        }
      
      // For example, a meter with a HI tariff gets prefix + Attribute + " (" + high-tariff word +
      // ")"; tariff values other than HI or LO add no bracket.
      if(MeasuredQuantityType.IsMeter)
        {
        TypeDesc += MeasuredQuantityType.Attribute;
        if(Tariff==TariffType.HI)
          TypeDesc += " (" + Sprache.GetWord(LanguageIds.HighTariffText) + ")";
        if(Tariff==TariffType.LO)
          TypeDesc += " (" + Sprache.GetWord(LanguageIds.LowTariffText) + ")";
        }
      else
        TypeDesc += MeasuredQuantityType.ShortDescription;
      return TypeDesc;
      }
    }
  }
