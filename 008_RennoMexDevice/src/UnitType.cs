/*
 * Packs a physical unit into one 16-bit code made of three bit fields that do not overlap: the
 * quantity in bits 0–6 (TypeMask), a sub-unit index in bits 7–10 (SubUnitMask) and a decimal
 * prefix in bits 11–15 (fMask). A full unit is built by OR-ing one member from each group, as the
 * Misc members at the end show. To read a code back, AND it with the matching mask, e.g. `code &
 * UnitType.fMask` for the prefix.
 */
using System.Windows.Forms;

namespace RennoMex.Device
{
	public enum UnitType
	{
		None = 0,
		/// <summary>
		/// Prefix members step by 0x0800, so the field value (code &gt;&gt; 11) counts up from 1
		/// for Deka. Kilo is 0x1800 &gt;&gt; 11 = 3.
		/// </summary>
		Deka = 0x0800,
		Hekto = 0x1000,
		Kilo = 0x1800,
		Mega = 0x2000,
		Giga = 0x2800,
		Tera = 0x3000,
		Peta = 0x3800,
		Exa = 0x4000,
		Zetta = 0x4800,
		Yotta = 0x5000,
		/// <summary>
		/// Prefixes below one count down from 31. The field works as a signed 5-bit step: Milli is
		/// 0xE800 &gt;&gt; 11 = 29, which is -3 in five bits.
		/// </summary>
		Dezi = 0xF800,
		Zenti = 0xF000,
		Milli = 0xE800,
		Mikro = 0xE000,
		Nano = 0xD800,
		Pico = 0xD000,
		Femto = 0xC800,
		Atto = 0xC000,
		Zepto = 0xB800,
		Yocto = 0xB000,

		/// <summary>
		/// Covers bits 11–15, so a 16-bit code always holds one prefix step.
		/// </summary>
		fMask = 0xF800,
		/// <summary>
		/// Covers bits 0–6, giving quantity codes 0x00–0x7F. None (0) carries no quantity, which is
		/// not the same as NoUnit.
		/// </summary>
		TypeMask = 0x7F,

		NoUnit = 0x01,
		Length = 0x02,
		Mass = 0x03,
		Time = 0x04,
		Current = 0x05,
		Temperature = 0x06,
		AmountSubst = 0x07,
		LumIntens = 0x08,
		Angle = 0x09,
		Angle2 = 0x0A,
		SolidAngle  = 0x0B,


		/// <summary>
		/// Codes 0x0C–0x14, 0x28 and 0x37–0x3C are not assigned to any quantity.
		/// </summary>
		AbsorbDose = 0x15,
		Activity = 0x16,
		RelTemp = 0x17,
		DosEquival = 0x18,
		ElCapacity = 0x19,
		Elcharge = 0x1A,
		ElConductance = 0x1B,
		ElInductance = 0x1C,
		Voltage = 0x1D,
		Resistance = 0x1E,
		Energy = 0x1F,
		Force = 0x20,
		Frequency = 0x21,
		Illuminance = 0x22,
		LuminFlux = 0x23,
		MagnFlux = 0x24,
		MagnFluxDens = 0x25,
		Power = 0x26,
		Pressure = 0x27,

		Area = 0x29,
		Volume = 0x2A,
		Velocity = 0x2B,
		Acceleration = 0x2C,
		VolFlowRate = 0x2D,
		FuelEfficiency = 0x2E,

// Mechanic		
		
		MassMoment = 0x2F,
		Density = 0x30,
		Viscosity = 0x31,
		ThermConduct = 0x32,
		HeatCap = 0x33,
		Concentration = 0x34,
		RotSpeed = 0x35,
		AngVelocity = 0x36,

// AC-Power

		ApparentPower = 0x3D,
		RealPower = 0x3E,
		ReactivePower = 0x3F,

		PhaseAngle = 0x40,
		PowerFactor = 0x41,

		VoltSeconds = 0x42,
		VoltSquared = 0x43,
		AmpSeconds = 0x44,
		AmpSquared = 0x45,
		AmpSqrTime = 0x46,

		ApparentEnergy = 0x47,
		RealEnergy = 0x48,
		ReactiveEnergy = 0x49,

		MagnFlux2 = 0x4A,

// other

		SpecResistance = 0x50,
		MagnInduction = 0x51,
		CurrentDensity = 0x52,
		MolarMass = 0x53,
		MolarVolume = 0x54,
		MolarHeatCap = 0x55,
		ElCharge2 = 0x56,
		ElField = 0x57,

		Irridation = 0x58,
		EnFluxDensity = 0x59,
		RadIntensity = 0x5A,
		Radiance = 0x5B,

		Luminance = 0x5C,
		LightQuantity = 0x5D,
		LuminExposure = 0x5E,
		LensPower = 0x5F,
		RadianFlux = 0x60,
		SoundPressure = 0x61,
		SoundIntensity = 0x62,

		Permeability = 0x63,

		Stress = 0x64,
		Torque = 0x65,
		SpringConst = 0x66,
		VolumeTime = 0x67,

		/// <summary>
		/// Has the same value as TypeMask, so it uses every bit of the quantity field.
		/// </summary>
		Unknown = 0x7F,

		/// <summary>
		/// Bits 7–10 hold a sub-unit index of 0–15 in steps of 0x080. Each index only has meaning
		/// together with the quantity it is combined with.
		/// </summary>
		SubUnitMask = 0x780,

		/// <summary>
		/// Sub-unit members of different quantities share values, so TempKelvin, TimeSec and
		/// LenMeter are all 0. Comparing a sub-unit alone cannot tell which quantity was meant.
		/// </summary>
		TempKelvin = 0x000,
		TempCelsius = 0x080,
		TempFarenheit = 0x100,
		TempRankine = 0x180,

		TimeSec = 0x000,
		TimeMin = 0x080,
		TimeHour = 0x100,
		TimeDay = 0x180,
		TimeMonth = 0x200,
		TimeYear = 0x280,

		SpeedSec = 0x000,
		SpeedMin = 0x080,
		SpeedHour = 0x100,
		SpeedDay = 0x180,
		SpeedMonth = 0x200,
		SpeedYear = 0x280,

		AccelSec = 0x000,
		AccelMin = 0x080,
		AccelHour = 0x100,
		AccelDay = 0x180,
		AccelMonth = 0x200,
		AccelYear = 0x280,

		FreqSec = 0x000,
		FreqMin = 0x080,
		FreqHour = 0x100,
		FreqDay = 0x180,
		FreqMonth = 0x200,
		FreqYear = 0x280,

		AngleRad = 0x000,
		AngleGrad = 0x080,
		AngleMin = 0x100,
		AngleSec = 0x180,
		AngleGon = 0x200,
		AngleNeugrad = 0x280,
		AngleNeumin = 0x300,
		AngleNeusec = 0x380,

		ForceNewton = 0x000,
		ForcePond = 0x080,
		ForceDyn = 0x100,
		ForcePondForce = 0x180,
		ForcePoundal = 0x200,

		MassG = 0x000,
		MassT = 0x080,
		MassKt = 0x100,
		MassLb = 0x180,
		MassOz = 0x200,
		MassTon = 0x280,
		MassLongTon = 0x300,
		MassShortTon = 0x380,

		InductTesla = 0x000,
		InductGauss = 0x080,

		LenMeter = 0x000,
		LenInch = 0x080,
		LenFoot = 0x100,
		LenYard = 0x180,
		LenMile = 0x200,
		LenSMile = 0x280,
		LenAngstr = 0x300,
		LenLight = 0x380,

		AreaMeter = 0x000,
		AreaInch = 0x080,
		AreaFoot = 0x100,
		AreaYard = 0x180,
		AreaMile = 0x200,
		AreaAr = 0x280,
		AreaHektar = 0x300,
		AreaBarn = 0x380,

		VolumeMeter = 0x000,
		VolumeInch = 0x080,
		VolumeFoot = 0x100,
		VolumeYard = 0x180,
		VolumeMile = 0x200,
		VolumeLiter = 0x280,
		VolumeGalUk = 0x300,
		VolumeGalUs = 0x380,
		/// <summary>
		/// Indices 8 and 9 still fit in SubUnitMask, whose highest index is 15.
		/// </summary>
		VolumeBarrel = 0x400,
		VolumeBushels = 0x480,

		VolCntMeter = 0x000,
		VolCntInch = 0x080,
		VolCntFoot = 0x100,
		VolCntYard = 0x180,
		VolCntMile = 0x200,
		VolCntLiter = 0x280,
		VolCntGalUk = 0x300,
		VolCntGalUs = 0x380,

		PowerWatt = 0x000,
		PowerJps = 0x080,
		PowerPS = 0x100,
		PowerCalps = 0x180,
		PowerEVs = 0x200,
		PowerCalph = 0x280,
		PowerPMPS = 0x300,
		PowerW = 0x380,

		EnergyWatts = 0x000,
		EnergyJ = 0x080,
		EnergyPss = 0x100,
		EnergyCal = 0x180,
		EnergyeV = 0x200,
		EnergyErg = 0x280,
		Energybtu = 0x300,
		EnergyWatth = 0x380,
		
		QEnergyVars = 0x000,
		QEnergyVarh = 0x380,
		
		SEnergyVAs = 0x000,
		SEnergyVAh = 0x380,
		
// None-Dimensional

		NoneNone = 0x000,
		NoneRatio = 0x080,
		NonePercent = 0x100,
		NonePPM = 0x180,
		NoneInvalid = 0x200,

// Misc

		Wh = 0x1F | EnergyWatth | None,
		/// <summary>
		/// 0x1800 | 0x39F = 0x1B9F: the same quantity and sub-unit with the Kilo step.
		/// </summary>
		kWh = Kilo | Wh,

		/// <summary>
		/// 0x49 (ReactiveEnergy) | 0x380 gives 0x3C9, and kVarh becomes 0x1BC9.
		/// </summary>
		Varh = 0x49 | QEnergyVarh | None,
		kVarh = Kilo | Varh,

	};
}
