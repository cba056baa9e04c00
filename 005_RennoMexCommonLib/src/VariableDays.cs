using System;

namespace RennoMex.CommonLib
{
    /// <summary>
    /// based on http://de.wikipedia.org/wiki/Feiertag_%28Deutschland%29
    /// und http://de.wikipedia.org/wiki/Liste_der_Feiertage_in_Europa
    /// </summary>
    [Flags]
    public enum VariableDays : long
    {
        None = 0,
        /// <summary>
        /// These are separate bits, so each movable holiday can be switched on alone. Their dates
        /// depend on the year and must be worked out from Easter, or from the date of Christmas for
        /// ForthAdvent, rather than stored.
        /// </summary>
        EasterSunday = 0x01 // BY BY roemKATH, SL alle deutschen Länder, CHK
        , EasterMonday = 0x02 // alle deutschen Länder, CHK
        , AshWednesday = 0x04 // Aschermittwoch BY BY roemKATH
        , Ascension = 0x08 // Christi Himmelfahrt, alle deutschen Länder CHK , 
        , Whitsunday = 0x10 // BY BY roemKATH SL, CHK
        , CorpusChristi = 0x20 // BY 60 Tage nach Ostern, BY roemKATH: Donnerstag nach Trinitatis, SL:Donnerstag nach Pfingsten,
        , GoodFriday = 0x40 // alle deutschen Länder CHK
        , MaundyThursday = 0x80 // Gründonnerstag: BY, BY roemKATH, SL
        , StoreBededag = 0x100 // DK
        , ForthAdvent = 0x200 // 4. Advent  SL  Fr nach dem 23.12

    }
}
