using System;

namespace RennoMex.CommonLib
{
    /// <summary>
    /// based on http://de.wikipedia.org/wiki/Feiertag_%28Deutschland%29
    /// und http://de.wikipedia.org/wiki/Liste_der_Feiertage_in_Europa
    /// </summary>
    [Flags]
    public enum FixedDays : long
    {
        None = 0,
        /// <summary>
        /// Each holiday takes its own bit, so a set of holidays is stored as one long value made by
        /// OR-ing the bits together. For example, NewYear | Christmas = 0x801.
        /// </summary>
        NewYear = 0x01
        , Berchtoldstag = 0x02
        , Epiphany = 0x04 // 'Heilige drei Könige'/Epifanie     6.1. BW, BY, ST, aber CHK NL alle deutschen Länder
        , SaintJoseph = 0x08 // BY 19.3.
        , MayDay = 0x10 // 1.5. 
        , SaintFlorian = 0x20 // BY Heiliger Florian 4.5
        , MaryAssumption = 0x40 // 15.8. Mariä Himmelfahrt: BY, BY roemKATH, SL CHK 
        , GermanUnityDay = 0x80
        , ReformationDay = 0x100
        , AllSaints = 0x200 // 1.11.  BW, BY, NW, RP, SL, CHK
        , ChristmasEve = 0x400
        , Christmas = 0x800
        , StStephensDay = 0x1000 // BY 26.12.
        , NewYearsEve = 0x2000 // CHK  31.12
    }


    /// <summary>
    /// This holds the same value as FixedDays.NewYearsEve (0x2000), so casting between the two
    /// enums maps one onto the other.
    /// </summary>
    public enum FixedNationalDays
    {
        NewYearsEve = 0x2000 // 31.12
    }
}
