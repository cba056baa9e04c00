namespace RennoMex.CommonLib
{
    /// <summary>
    /// Debug levels of DebugInfo: a message is written when its level is at or below the chosen
    /// DebugLevel, so DebugMin messages are written first and DebugMax ones only at the most
    /// verbose level.
    /// </summary>
    public enum DebugLevelType
    {
        DebugMin = 0,
        DebugMax = 2
    }
}
