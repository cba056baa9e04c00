namespace RennoMex.Device
{
    /// <summary>
    /// Aufteilung der einzelnen Messpunkte für die Maximal 18
    /// Messwerte eines Messpunktes in Union MSBdwAllMeasVals
    /// </summary>
    public enum MeasValGroup
    {
        NONE = 0,
        U = 1,
        I = 2,
        IB = 3,
        P = 4,
        Q = 5,
        S = 6,
        F = 7,
        LF = 8,
        M = 9,
        USYM = 10,
        /// <summary>
        /// THD shares the value 10 with USYM, so the two groups cannot be told apart once stored as
        /// a number.
        /// </summary>
        THD = 10,
        AIN = 11,
        MEHT = 12,
        MEHLT = 13,
        MEFR = 14,
        PIN = 15,
        POUT = 16,
        PINOUT = 17,
        QIND = 18,
        QCAP = 19,
        QINDCAP = 20
    }
}
