using RennoMex.CommonLib;

namespace RennoMex.TellaRia
{
    /// <summary>
    /// Debug levels of the main window's debug messages (DebugInfo.AppendDebugInfo)
    /// </summary>
    public static class DebugFlag
    {
        /// <summary>
        /// Entry and exit of methods: written only at the most detailed level
        /// </summary>
        public const int ds_method = (int)DebugLevelType.DebugMax;
    }
}
