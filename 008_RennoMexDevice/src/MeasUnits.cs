/*
 * Turns a packed UnitType code into display text and language ids for measurement units. Each code
 * is split by masking into three fields: a decimal prefix (masked with Dezi), a unit category
 * (TypeMask) and a subunit selector (SubUnitMask). GetUnitString joins getSiUnitString's prefix
 * symbol to a symbol chosen by category and subunit. GetUnitDescription looks up a localized name
 * through GetUnitLanguageID and Sprache. PowerToEnergy swaps a rate category for its
 * time-accumulated counterpart and keeps prefix and subunit, so its result can go straight back
 * into GetUnitString. The methods are static and share no state.
 */
using System;
using RennoMex.Language;
namespace RennoMex.Device
{
    /// <summary>
    /// The class has no fields and only static methods, so callers use it without creating an
    /// instance.
    /// </summary>
    public class MeasUnits
    {
        /// <summary>
        /// Maps a rate category to the category it accumulates into over time and keeps the other
        /// fields; in GetUnitString terms "A" becomes "As" and "lm" becomes "lm*s". Example: Kilo |
        /// RealPower | AngleNeusec displays as "kW", because the power table has no AngleNeusec
        /// entry. The result Kilo | RealEnergy | AngleNeusec displays as "kWh". With any other
        /// subunit the energy table falls to its default, and the result shows as "kWs".
        /// </summary>
        public static UnitType PowerToEnergy (UnitType UnitCode)
        {
            UnitType myUnitCode = UnitType.None;
            // The prefix field is taken by masking with Dezi's value, so any prefix bit outside
            // that value is lost here and in getSiUnitString, which uses the same mask.
            UnitType SuperUnit = UnitCode & UnitType.Dezi;
            // Subunit and category are kept apart so that only the category is rewritten below,
            // while the subunit and prefix pass through unchanged.
            UnitType myCode = UnitCode & UnitType.SubUnitMask;
            UnitType myType = UnitCode & UnitType.TypeMask;
            // Only these six rate categories have a counterpart; the comparison is on the masked
            // category alone, so any prefix or subunit combines with each of them.
            switch (myType)
            {
                case UnitType.Power: myType = UnitType.Energy; break;
                case UnitType.RealPower: myType = UnitType.RealEnergy; break;
                case UnitType.ReactivePower: myType = UnitType.ReactiveEnergy; break;
                case UnitType.ApparentPower: myType = UnitType.ApparentEnergy; break;
                case UnitType.Current: myType = UnitType.Elcharge; break;
                case UnitType.LuminFlux: myType = UnitType.LightQuantity; break;
                // An unlisted category, including one that is already an energy, gives None in the
                // category field, but the prefix and subunit bits are still set in the result.
                default: myType = UnitType.None; break;
            }// end switch

            // The result is rebuilt from the three masked fields only, so any bit of UnitCode
            // outside Dezi, SubUnitMask and TypeMask is dropped.
            myUnitCode = myType | myCode | SuperUnit;
            return myUnitCode;
        }

        /// <summary>
        /// Returns the symbol for the prefix field alone; category and subunit bits are masked away
        /// first. Example: any code carrying Kilo gives "k", and one carrying Mikro gives "u".
        /// </summary>
        public static string getSiUnitString (UnitType UnitCode)
        {
            string myResult = String.Empty;
            // Same prefix mask as in PowerToEnergy; C# forbids duplicate case values, so each
            // prefix listed below has its own distinct value.
            UnitType mySuperUnit = UnitCode & UnitType.Dezi;
            switch (mySuperUnit)
            {
                // A code without a prefix gives an empty string, so GetUnitString then returns the
                // bare unit symbol, such as "W".
                case UnitType.None: myResult = String.Empty; break;
                case UnitType.Deka: myResult = "da"; break;
                case UnitType.Hekto: myResult = "h"; break;
                case UnitType.Kilo: myResult = "k"; break;
                case UnitType.Mega: myResult = "M"; break;
                case UnitType.Giga: myResult = "G"; break;
                case UnitType.Tera: myResult = "T"; break;
                case UnitType.Peta: myResult = "P"; break;
                case UnitType.Exa: myResult = "E"; break;
                case UnitType.Zetta: myResult = "Z"; break;
                case UnitType.Yotta: myResult = "Y"; break;
                case UnitType.Dezi: myResult = "d"; break;
                case UnitType.Zenti: myResult = "c"; break;
                case UnitType.Milli: myResult = "m"; break;
                // The micro prefix is written with the ASCII letter "u" rather than a Greek
                // letter.
                case UnitType.Mikro: myResult = "u"; break;
                case UnitType.Nano: myResult = "n"; break;
                case UnitType.Pico: myResult = "p"; break;
                case UnitType.Femto: myResult = "F"; break;
                case UnitType.Atto: myResult = "A"; break;
                case UnitType.Zepto: myResult = "z"; break;
                case UnitType.Yocto: myResult = "y"; break;
            }
            // A prefix value that matches none of the cases leaves the string empty, so an unknown
            // prefix adds nothing to the unit text instead of failing.
            return myResult;
        }

        /// <summary>
        /// Builds the display symbol in two parts: a unit symbol chosen by category and, for many
        /// categories, by subunit, then prefixed by getSiUnitString. Example: Kilo | Energy |
        /// AngleNeusec gives "k" + "Wh" = "kWh", and Kilo | Mass with an unlisted subunit gives "k"
        /// + "g" = "kg". Categories without an inner switch ignore the subunit.
        /// </summary>
        public static string GetUnitString(UnitType UnitCode)
        {
            // A single space, not an empty string, is what remains for any category with no case
            // below, so an unknown code with no prefix returns " ".
            string myUnitString = " ";
            // U+00B0 is the degree sign; the temperature case builds "°C" from it, while the other
            // degree strings below are written as literals.
            char myDegree = '\u00B0';
            // Only these two fields choose the symbol text; the prefix is added separately by
            // getSiUnitString at the end.
            UnitType myCode = UnitCode & UnitType.SubUnitMask;
            UnitType myType = UnitCode & UnitType.TypeMask;
            switch (myType)
            {
                // NoUnit and None are separate cases below, which the compiler allows only because
                // their values differ, and each has its own subunit table.
                case UnitType.NoUnit:
                    switch (myCode)
                    {
                        // Within NoUnit, None and TempCelsius both give a blank, while
                        // TempFarenheit gives "%", TempRankine "ppm" and TimeMonth "INV".
                        case UnitType.None: myUnitString = " "; break;
                        case UnitType.TempCelsius: myUnitString = " "; break;
                        case UnitType.TempFarenheit: myUnitString = "%"; break;
                        case UnitType.TempRankine: myUnitString = "ppm"; break;
                        case UnitType.TimeMonth: myUnitString = "INV"; break;
                        default: myUnitString = " "; break;
                    }
                    break;
                // The subunit values named TempCelsius, TempFarenheit, TempRankine, TimeMonth,
                // TimeYear, AngleNeumin and AngleNeusec serve here as general variant selectors;
                // under Length they choose "in", "ft", "yd", "Mi", "Sm", "A" and "lj".
                case UnitType.Length:
                    switch(myCode)
                    {
                        case UnitType.TempCelsius: myUnitString = "in"; break;
                        case UnitType.TempFarenheit: myUnitString = "ft"; break;
                        case UnitType.TempRankine: myUnitString = "yd"; break;
                        case UnitType.TimeMonth: myUnitString = "Mi"; break;
                        case UnitType.TimeYear: myUnitString = "Sm"; break;
                        case UnitType.AngleNeumin: myUnitString = "A"; break;
                        case UnitType.AngleNeusec: myUnitString = "lj"; break;
                        // Any subunit not listed, including None, falls back to the SI base symbol
                        // for the category, as do the defaults of the other inner switches.
                        default: myUnitString = "m"; break;
                    }
                    break;
                // The default "g" means a kilogram value needs the Kilo prefix to display as "kg".
                case UnitType.Mass: 
                    switch(myCode)
                    {
                        case UnitType.TempCelsius: myUnitString = "t"; break;
                        case UnitType.TempFarenheit: myUnitString = "Kt"; break;
                        case UnitType.TempRankine: myUnitString = "lb"; break;
                        case UnitType.TimeMonth: myUnitString = "oz"; break;
                        case UnitType.TimeYear: myUnitString = "ton"; break;
                        case UnitType.AngleNeumin: myUnitString = "long ton"; break;
                        case UnitType.AngleNeusec: myUnitString = "short ton"; break;
                        default: myUnitString = "g"; break;
                    }
                    break;
                // The Time selectors (min, h, d, Mt, Y) are the same ones reused below for
                // Frequency, RotSpeed, Velocity and Acceleration, where they become "/min", "m/h",
                // "m/d^2" and so on.
                case UnitType.Time: 
                    switch(myCode)
                    {
                        case UnitType.TempCelsius: myUnitString = "min"; break;
                        case UnitType.TempFarenheit: myUnitString = "h"; break;
                        case UnitType.TempRankine: myUnitString = "d"; break;
                        case UnitType.TimeMonth: myUnitString = "Mt"; break;
                        case UnitType.TimeYear: myUnitString = "Y"; break;
                        default: myUnitString = "s"; break;
                    }
                    break;
                // Current takes no subunit; any selector gives "A", plus the prefix, such as "mA"
                // for Milli.
                case UnitType.Current: myUnitString = "A"; break;
                // Temperature and RelTemp produce the same four symbols for the same selectors,
                // but they stay separate categories and get different language ids.
                case UnitType.Temperature: 
                    switch (myCode)
                    {
                        case UnitType.TempCelsius: myUnitString = myDegree + "C"; break;
                        case UnitType.TempFarenheit: myUnitString = "°F"; break;
                        case UnitType.TempRankine: myUnitString = "°R"; break;
                        default: myUnitString = "K"; break;
                    }
                    break;
                case UnitType.AmountSubst: myUnitString = "mol"; break;
                case UnitType.LumIntens: myUnitString = "cd"; break;
                // Both angle categories share one symbol table, though GetUnitLanguageID gives
                // them different ids.
                case UnitType.Angle: 
                case UnitType.Angle2: 
                    switch (myCode)
                    {
                        case UnitType.TempCelsius: myUnitString = "°"; break;
                        case UnitType.TempFarenheit: myUnitString = "'"; break;
                        case UnitType.TempRankine: myUnitString = "''"; break;
                        case UnitType.TimeMonth: myUnitString = "gon"; break;
                        case UnitType.TimeYear: myUnitString = "1g"; break;
                        case UnitType.AngleNeumin: myUnitString = "1c"; break;
                        case UnitType.AngleNeusec: myUnitString = "1cc"; break;
                        default: myUnitString = "rad"; break;
                    }
                    break;
                case UnitType.SolidAngle: myUnitString = "sr"; break;
                case UnitType.AbsorbDose: myUnitString = "Gy"; break;
                case UnitType.Activity: myUnitString = "Bq"; break;
                case UnitType.RelTemp: 
                    switch (myCode)
                    {
                        case UnitType.TempCelsius: myUnitString = "°C"; break;
                        case UnitType.TempFarenheit: myUnitString = "°F"; break;
                        case UnitType.TempRankine: myUnitString = "°R"; break;
                        default: myUnitString = "K"; break;
                    }
                    break;

                case UnitType.DosEquival: myUnitString = "Sv"; break;
                case UnitType.ElCapacity: myUnitString = "F"; break;
                case UnitType.Elcharge: myUnitString = "As"; break;
                case UnitType.ElConductance: myUnitString = "/Ohm"; break;
                case UnitType.ElInductance: myUnitString = "H"; break;
                case UnitType.Voltage: myUnitString = "V"; break;
                case UnitType.Resistance: myUnitString = "Ohm"; break;
                // The Energy table is repeated unchanged under RealEnergy, so the PowerToEnergy
                // mapping of Power to Energy and of RealPower to RealEnergy shows the same symbol
                // for the same selector.
                case UnitType.Energy: 
                    switch (myCode)
                    {
                        case UnitType.TempCelsius: myUnitString = "J"; break;
                        case UnitType.TempFarenheit: myUnitString = "PS*s"; break;
                        case UnitType.TempRankine: myUnitString = "cal"; break;
                        case UnitType.TimeMonth: myUnitString = "eV"; break;
                        case UnitType.TimeYear: myUnitString = "erg"; break;
                        case UnitType.AngleNeumin: myUnitString = "btu"; break;
                        // AngleNeusec is the only selector that yields "Wh"; PowerToEnergy keeps
                        // the subunit, so a power code must already carry AngleNeusec for its
                        // energy to show in watt-hours.
                        case UnitType.AngleNeusec: myUnitString = "Wh"; break;
                        default: myUnitString = "Ws"; break;
                    }
                    break;
                // Force has four named variants; any other selector gives "N".
                case UnitType.Force: 
                    switch (myCode)
                    {
                        case UnitType.TempCelsius: myUnitString = "p"; break;
                        case UnitType.TempFarenheit: myUnitString = "dyn"; break;
                        case UnitType.TempRankine: myUnitString = "lbf"; break;
                        case UnitType.TimeMonth: myUnitString = "pdl"; break;
                        default: myUnitString = "N"; break;
                    }
                    break;


                case UnitType.Frequency:
                    switch (myCode)
                    {
                        case UnitType.TempCelsius: myUnitString = "/min"; break;
                        case UnitType.TempFarenheit: myUnitString = "/h"; break;
                        case UnitType.TempRankine: myUnitString = "/d"; break;
                        case UnitType.TimeMonth: myUnitString = "/Mt"; break;
                        case UnitType.TimeYear: myUnitString = "/Y"; break;
                        default: myUnitString = "Hz"; break;
                    }
                    break;
                case UnitType.Illuminance: myUnitString = "lx"; break;
                case UnitType.LuminFlux: myUnitString = "lm"; break;
                case UnitType.MagnFlux: myUnitString = "Wb"; break;
                case UnitType.MagnFluxDens: myUnitString = "T"; break;
                // Power and RealPower share this table, and it has no AngleNeusec case, so a code
                // carrying that selector still displays as "W".
                case UnitType.Power: 
                case UnitType.RealPower:
                    switch (myCode)
                    {
                        case UnitType.TempCelsius: myUnitString = "J/s"; break;
                        case UnitType.TempFarenheit: myUnitString = "PS"; break;
                        case UnitType.TempRankine: myUnitString = "cal/s"; break;
                        case UnitType.TimeMonth: myUnitString = "eV/s"; break;
                        case UnitType.TimeYear: myUnitString = "cal/h"; break;
                        case UnitType.AngleNeumin: myUnitString = "pm/s"; break;
                        default: myUnitString = "W"; break;
                    }
                    break;

                case UnitType.Pressure: myUnitString = "N/m^2"; break;
                // Area reuses the Length selectors for squared units and adds "a", "ha" and "b" on
                // the last three selectors.
                case UnitType.Area:
                    switch (myCode)
                    {
                        case UnitType.TempCelsius: myUnitString = "in^2"; break;
                        case UnitType.TempFarenheit: myUnitString = "ft^2"; break;
                        case UnitType.TempRankine: myUnitString = "yd^2"; break;
                        case UnitType.TimeMonth: myUnitString = "Mi^2"; break;
                        case UnitType.TimeYear: myUnitString = "a"; break;
                        case UnitType.AngleNeumin: myUnitString = "ha"; break;
                        case UnitType.AngleNeusec: myUnitString = "b"; break;
                        default: myUnitString = "m^2"; break;
                    }                        
                    break;
                // Volume is the only category that also checks VolumeBarrel and VolumeBushels; in
                // any other category those values fall to that category's default.
                case UnitType.Volume: 
                    switch (myCode)
                    {
                        case UnitType.TempCelsius: myUnitString = "in^3"; break;
                        case UnitType.TempFarenheit: myUnitString = "ft^3"; break;
                        case UnitType.TempRankine: myUnitString = "yd^3"; break;
                        case UnitType.TimeMonth: myUnitString = "Mi^3"; break;
                        case UnitType.TimeYear: myUnitString = "a^3"; break;
                        case UnitType.AngleNeumin: myUnitString = "gal (UK)"; break;
                        case UnitType.AngleNeusec: myUnitString = "gal (US)"; break;
                        case UnitType.VolumeBarrel: myUnitString = "barrel"; break;
                        case UnitType.VolumeBushels: myUnitString = "bushels"; break;
                        default: myUnitString = "m^3"; break;
                    }                       
                    break;
                case UnitType.Velocity: 
                    switch(myCode)
                    {
                        case UnitType.TempCelsius: myUnitString = "m/min"; break;
                        case UnitType.TempFarenheit: myUnitString = "m/h"; break;
                        case UnitType.TempRankine: myUnitString = "m/d"; break;
                        case UnitType.TimeMonth: myUnitString = "m/Mt"; break;
                        case UnitType.TimeYear: myUnitString = "m/Y"; break;
                        default: myUnitString = "m/s"; break;
                    }
                    break;
                case UnitType.Acceleration: 
                    switch (myCode)
                    {
                        case UnitType.TempCelsius: myUnitString = "m/min^2"; break;
                        case UnitType.TempFarenheit: myUnitString = "m/h^2"; break;
                        case UnitType.TempRankine: myUnitString = "m/d^2"; break;
                        case UnitType.TimeMonth: myUnitString = "m/Mt^2"; break;
                        case UnitType.TimeYear: myUnitString = "m/Y^2"; break;
                        default: myUnitString = "m/s^2"; break;
                    }
                    break;
                // VolFlowRate and VolumeTime share an identical table.
                case UnitType.VolFlowRate: 
                    switch (myCode)
                    {
                        case UnitType.TempCelsius: myUnitString = "in^3*s"; break;
                        case UnitType.TempFarenheit: myUnitString = "ft^3*s"; break;
                        case UnitType.TempRankine: myUnitString = "yd^3*s"; break;
                        case UnitType.TimeMonth: myUnitString = "Mi^3*s"; break;
                        case UnitType.TimeYear: myUnitString = "a*s"; break;
                        case UnitType.AngleNeumin: myUnitString = "gal(UK)*s"; break;
                        case UnitType.AngleNeusec: myUnitString = "gal(US)*s"; break;
                        default: myUnitString = "m^3*s"; break;
                    }
                    break;
                case UnitType.FuelEfficiency: myUnitString = "m/m^3"; break;
                case UnitType.MassMoment: myUnitString = "M"; break;
                case UnitType.Density: myUnitString = "g/m^3"; break;
                case UnitType.Viscosity: myUnitString = "m^2/s"; break;
                case UnitType.ThermConduct: myUnitString = "W/m K"; break;
                case UnitType.HeatCap: myUnitString = "J/K"; break;
                case UnitType.Concentration: myUnitString = "ppm"; break;
                // RotSpeed matches the Frequency table except for its default, which is "/s"
                // instead of "Hz".
                case UnitType.RotSpeed: 
                    switch (myCode)
                    {
                        case UnitType.TempCelsius: myUnitString = "/min"; break;
                        case UnitType.TempFarenheit: myUnitString = "/h"; break;
                        case UnitType.TempRankine: myUnitString = "/d"; break;
                        case UnitType.TimeMonth: myUnitString = "/Mt"; break;
                        case UnitType.TimeYear: myUnitString = "/Y"; break;
                        default: myUnitString = "/s"; break;
                    }
                    break;
                case UnitType.AngVelocity: myUnitString = "rad s^-1"; break;
                // ApparentPower and ReactivePower have no subunit table, so the subunit that
                // PowerToEnergy carries over only takes effect in their energy categories.
                case UnitType.ApparentPower: myUnitString = "VA"; break;
                case UnitType.ReactivePower: myUnitString = "Var"; break;
                case UnitType.PhaseAngle: myUnitString = "rad"; break;
                case UnitType.PowerFactor: myUnitString = " "; break;
                case UnitType.VoltSeconds: myUnitString = "Vs"; break;
                case UnitType.VoltSquared: myUnitString = "V^2"; break;
                case UnitType.AmpSeconds: myUnitString = "As"; break;
                case UnitType.AmpSquared: myUnitString = "A^2"; break;
                case UnitType.AmpSqrTime: myUnitString = "A^2s"; break;
                // Unlike RealEnergy and ReactiveEnergy, this selects the hour form on None.
                // Example: Kilo | ApparentPower with subunit None shows "kVA", and after
                // PowerToEnergy shows "kVAh"; any other selector gives "VAs".
                case UnitType.ApparentEnergy:
                    switch (myCode)
                    {
                        case UnitType.None: myUnitString = "VAh"; break;
                        default: myUnitString = "VAs"; break;
                    }break;
                // Same table as Energy, so RealEnergy gets "Wh" only with AngleNeusec and "Ws" by
                // default.
                case UnitType.RealEnergy: 
                    switch (myCode)
                    {
                        case UnitType.TempCelsius: myUnitString = "J"; break;
                        case UnitType.TempFarenheit: myUnitString = "PS*s"; break;
                        case UnitType.TempRankine: myUnitString = "cal"; break;
                        case UnitType.TimeMonth: myUnitString = "eV"; break;
                        case UnitType.TimeYear: myUnitString = "erg"; break;
                        case UnitType.AngleNeumin: myUnitString = "btu"; break;
                        case UnitType.AngleNeusec: myUnitString = "Wh"; break;
                        default: myUnitString = "Ws"; break;
                    }
                    break;
                // Matches the real-energy rule: only AngleNeusec gives the hour form "Varh", and
                // every other selector gives "Vars".
                case UnitType.ReactiveEnergy: 
                    switch (myCode)
                    {
                        case UnitType.AngleNeusec: myUnitString = "Varh"; break;
                        default: myUnitString = "Vars"; break;
                    }
                    break;
                case UnitType.MagnFlux2: myUnitString = "V/Hz"; break;
                case UnitType.SpecResistance: myUnitString = "Ohm*m"; break;
                case UnitType.MagnInduction: myUnitString = "A/m"; break;
                case UnitType.CurrentDensity: myUnitString = "A/m^2"; break;
                case UnitType.MolarMass: myUnitString = "g/mol"; break;
                case UnitType.MolarVolume: myUnitString = "m^3/mol"; break;
                case UnitType.MolarHeatCap: myUnitString = "J/mol"; break;
                case UnitType.ElCharge2: myUnitString = "C"; break;
                case UnitType.ElField: myUnitString = "V/m"; break;
                case UnitType.Irridation: myUnitString = "J/m^2"; break;
                case UnitType.EnFluxDensity: myUnitString = "W/m^2"; break;
                case UnitType.RadIntensity: myUnitString = "W/sr"; break;
                case UnitType.Radiance: myUnitString = "W/sr*s^2"; break;
                case UnitType.Luminance: myUnitString = "cd/m^2"; break;
                case UnitType.LightQuantity: myUnitString = "lm*s"; break;
                case UnitType.LuminExposure: myUnitString = "lx*s"; break;
                case UnitType.LensPower: myUnitString = "m^-1"; break;
                case UnitType.RadianFlux: myUnitString = "W"; break;
                case UnitType.SoundPressure: myUnitString = "N/m^2"; break;
                case UnitType.SoundIntensity: myUnitString = "W/m^2"; break;
                case UnitType.Permeability: myUnitString = "H/m"; break;
                case UnitType.Stress: myUnitString = "N/m^2"; break;
                case UnitType.Torque: myUnitString = "Nm"; break;
                case UnitType.SpringConst: myUnitString = "N/m"; break;
                // Same table as VolFlowRate, so both categories show the same symbol for each
                // selector.
                case UnitType.VolumeTime: 
                    switch (myCode)
                    {
                        case UnitType.TempCelsius: myUnitString = "in^3*s"; break;
                        case UnitType.TempFarenheit: myUnitString = "ft^3*s"; break;
                        case UnitType.TempRankine: myUnitString = "yd^3*s"; break;
                        case UnitType.TimeMonth: myUnitString = "Mi^3*s"; break;
                        case UnitType.TimeYear: myUnitString = "a*s"; break;
                        case UnitType.AngleNeumin: myUnitString = "gal(UK)*s"; break;
                        case UnitType.AngleNeusec: myUnitString = "gal(US)*s"; break;
                        default: myUnitString = "m^3*s"; break;
                    }
                    break;
                // Within the None category, TempFarenheit and TempRankine match NoUnit's "%" and
                // "ppm", but TimeMonth gives a blank here instead of "INV".
                case UnitType.None:
                    switch (myCode)
                    {
                        case UnitType.TempFarenheit: myUnitString = "%"; break;
                        case UnitType.TempRankine: myUnitString = "ppm"; break;
                        default: myUnitString = " "; break;
                    }
                    break;
            }// end switch (UnitCode)
            // The prefix goes in front of every result, including the blank one, so a prefixed
            // code with an unknown category gives, for example, "k ".
            return getSiUnitString(UnitCode) + myUnitString;
        }

        /// <summary>
        /// Picks the language id from the category field alone; prefix and subunit bits are masked
        /// off, so "kWh" and "Ws" codes of one category share an id.
        /// </summary>
        public static LanguageIds GetUnitLanguageID(UnitType Unitode)
        {
            
            // NONE stays the result for any category not listed, including UnitType.None, which
            // has no case here.
            LanguageIds myLanguageID = LanguageIds.NONE; //431;
            // The mask must match the one in GetUnitString, so that each category shown there with
            // a symbol is looked up here by the same value.
            switch(Unitode & UnitType.TypeMask)
            {
                case UnitType.NoUnit: myLanguageID = LanguageIds.NONE; break; //431
	            case UnitType.Length: myLanguageID = LanguageIds.LENGTH; break; //432
	            case UnitType.Mass: myLanguageID = LanguageIds.MASS; break; //433
	            case UnitType.Time: myLanguageID = LanguageIds.TIME; break; //434
	            case UnitType.Current: myLanguageID = LanguageIds.CURRENT; break; //435
	            case UnitType.Temperature: myLanguageID = LanguageIds.TEMPERATURE; break; //436
	            case UnitType.AmountSubst: myLanguageID = LanguageIds.AMOUNT_OF_SUBSTANCE; break; //437
	            case UnitType.LumIntens: myLanguageID = LanguageIds.LUMINOUS_INTENSITY; break; //438
	            case UnitType.Angle: myLanguageID = LanguageIds.ANGLE; break; //439
	            // Angle and Angle2 share symbols in GetUnitString but map to different ids here,
	            // so their descriptions can differ.
	            case UnitType.Angle2: myLanguageID = LanguageIds.AN1; break; //440
	            case UnitType.SolidAngle: myLanguageID = LanguageIds.AN2; break; //441
	            case UnitType.AbsorbDose: myLanguageID = LanguageIds.K; break; //442
	            case UnitType.Activity: myLanguageID = LanguageIds.L; break; //443
	            case UnitType.RelTemp: myLanguageID = LanguageIds.AG; break; //444
	            case UnitType.DosEquival: myLanguageID = LanguageIds.AI; break; //445
	            case UnitType.ElCapacity: myLanguageID = LanguageIds.AK; break; //446
	            case UnitType.Elcharge: myLanguageID = LanguageIds.AL; break; //447
	            case UnitType.ElConductance: myLanguageID = LanguageIds.AM; break; //448
	            case UnitType.ElInductance: myLanguageID = LanguageIds.AN; break; //449
	            case UnitType.Voltage: myLanguageID = LanguageIds.AO; break; //450
	            case UnitType.Resistance: myLanguageID = LanguageIds.AP; break; //451
	            case UnitType.Energy: myLanguageID = LanguageIds.AQ; break; //452
	            case UnitType.Force: myLanguageID = LanguageIds.AR; break; //453
	            case UnitType.Frequency: myLanguageID = LanguageIds.AS; break; //454
	            case UnitType.Illuminance: myLanguageID = LanguageIds.AT; break; //455
	            case UnitType.LuminFlux: myLanguageID = LanguageIds.AU; break; //456
	            case UnitType.MagnFlux: myLanguageID = LanguageIds.AV; break; //457
	            case UnitType.MagnFluxDens: myLanguageID = LanguageIds.AW; break; //458
	            case UnitType.Power: myLanguageID = LanguageIds.AX; break; //459
	            case UnitType.Pressure: myLanguageID = LanguageIds.AY; break; //460
	            case UnitType.Area: myLanguageID = LanguageIds.AZ; break; //461
	            case UnitType.Volume: myLanguageID = LanguageIds.BA; break; //462
	            case UnitType.Velocity: myLanguageID = LanguageIds.BB; break; //463
	            case UnitType.Acceleration: myLanguageID = LanguageIds.BC; break; //464
	            case UnitType.VolFlowRate: myLanguageID = LanguageIds.BD; break; //465
	            case UnitType.FuelEfficiency: myLanguageID = LanguageIds.BE; break; //466
	            case UnitType.MassMoment: myLanguageID = LanguageIds.BF; break; //467
	            case UnitType.Density: myLanguageID = LanguageIds.BG; break; //468
	            case UnitType.Viscosity: myLanguageID = LanguageIds.BH; break; //469
	            case UnitType.ThermConduct: myLanguageID = LanguageIds.BI; break; //470
	            case UnitType.HeatCap: myLanguageID = LanguageIds.BJ; break; //471
	            case UnitType.Concentration: myLanguageID = LanguageIds.BK; break; //472
	            case UnitType.RotSpeed: myLanguageID = LanguageIds.BL; break; //473
	            case UnitType.AngVelocity: myLanguageID = LanguageIds.BM; break; //474
	            case UnitType.ApparentPower: myLanguageID = LanguageIds.BN; break; //475
	            case UnitType.RealPower: myLanguageID = LanguageIds.BO; break; //476
	            case UnitType.ReactivePower: myLanguageID = LanguageIds.BP; break; //477
	            case UnitType.PhaseAngle: myLanguageID = LanguageIds.BQ; break; //478
	            case UnitType.PowerFactor: myLanguageID = LanguageIds.BR; break; //479
	            case UnitType.VoltSeconds: myLanguageID = LanguageIds.BS; break; //480
	            case UnitType.VoltSquared: myLanguageID = LanguageIds.BT; break; //481
	            case UnitType.AmpSeconds: myLanguageID = LanguageIds.BU; break; //482
	            case UnitType.AmpSquared: myLanguageID = LanguageIds.BV; break; //483
	            case UnitType.AmpSqrTime: myLanguageID = LanguageIds.BW; break; //484
	            case UnitType.ApparentEnergy: myLanguageID = LanguageIds.BX; break; //485
	            case UnitType.RealEnergy: myLanguageID = LanguageIds.BY; break; //486
	            case UnitType.ReactiveEnergy: myLanguageID = LanguageIds.BZ; break; //487
	            case UnitType.MagnFlux2: myLanguageID = LanguageIds.CA; break; //488
	            case UnitType.SpecResistance: myLanguageID = LanguageIds.CB; break; //489
	            case UnitType.MagnInduction: myLanguageID = LanguageIds.CC; break; //490
	            case UnitType.CurrentDensity: myLanguageID = LanguageIds.CD; break; //491
	            case UnitType.MolarMass: myLanguageID = LanguageIds.CE; break; //492
	            case UnitType.MolarVolume: myLanguageID = LanguageIds.CF; break; //493
	            case UnitType.MolarHeatCap: myLanguageID = LanguageIds.CG; break; //494
	            case UnitType.ElCharge2: myLanguageID = LanguageIds.CH; break; //495
	            case UnitType.ElField: myLanguageID = LanguageIds.CI; break; //496
	            case UnitType.Irridation: myLanguageID = LanguageIds.CJ; break; //497
	            case UnitType.EnFluxDensity: myLanguageID = LanguageIds.CK; break; //498
	            case UnitType.RadIntensity: myLanguageID = LanguageIds.CL; break; //499
	            case UnitType.Radiance: myLanguageID = LanguageIds.CM; break; //500
	            case UnitType.Luminance: myLanguageID = LanguageIds.CN; break; //501
	            case UnitType.LightQuantity: myLanguageID = LanguageIds.CO; break; //502
	            case UnitType.LuminExposure: myLanguageID = LanguageIds.CP; break; //503
	            case UnitType.LensPower: myLanguageID = LanguageIds.CQ; break; //504
	            case UnitType.RadianFlux: myLanguageID = LanguageIds.CR; break; //505
	            case UnitType.SoundPressure: myLanguageID = LanguageIds.CS; break; //506
	            case UnitType.SoundIntensity: myLanguageID = LanguageIds.CT; break; //507
	            case UnitType.Permeability: myLanguageID = LanguageIds.CU; break; //508
	            case UnitType.Stress: myLanguageID = LanguageIds.CV; break; //509
	            case UnitType.Torque: myLanguageID = LanguageIds.CW; break; //510
	            case UnitType.SpringConst: myLanguageID = LanguageIds.CX; break; //511
                // Each UnitType category with its own case in GetUnitString has a case here,
                // except None, which falls back to NONE.
                case UnitType.VolumeTime: myLanguageID = LanguageIds.CY; break; //512

            }// end switch (Unitode & UnitType.TypeMask)
            // An unknown category returns NONE, so GetUnitDescription passes NONE to
            // Sprache.GetWord.
            return myLanguageID;
        }

        /// <summary>
        /// Liefert die Bezeichnung der Maßeinheit
        /// </summary>
        /// <param name="UnitCode">UnitCode</param>
        /// <returns></returns>
        public static string GetUnitDescription(UnitType UnitCode)
        {
            // Because the id comes only from the category, prefix and subunit do not change the
            // description; Kilo | Energy and Energy give the same text.
            LanguageIds myLanguageID = GetUnitLanguageID(UnitCode);
            // The word from Sprache.GetWord is returned unchanged; no unit symbol or prefix is
            // added.
            string myUnitDescription = Sprache.GetWord(myLanguageID);
            return myUnitDescription;
        }
    }
}
