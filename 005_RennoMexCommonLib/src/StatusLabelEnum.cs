/*
 * Seven status values numbered 0 to 6; Stopped (1) and STOP (5) are distinct members.
 */
namespace RennoMex.CommonLib
{
    public enum StatusLabelEnum
    {
        Running = 0,
        Stopped = 1,
        Error = 2,
        TX = 3,
        RX = 4,
        STOP = 5,
        CONTINUE = 6
    }
}
