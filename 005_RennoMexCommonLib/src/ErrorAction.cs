/*
 * Twelve named values numbered 0 to 11, each marked EnumMember under a DataContract, so
 * DataContractSerializer writes and reads every one of them by name.
 */
using System.Runtime.Serialization;

namespace RennoMex.CommonLib
{
    [DataContract]
    public enum ErrorAction
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        Init = 1,
        [EnumMember]
        ReadLogger = 2,
        [EnumMember]
        Communication = 3,
        [EnumMember]
        Database = 4,
        [EnumMember]
        ImportFile = 5,
        [EnumMember]
        ExitApplication = 6,
        [EnumMember]
        ABORT_RETRY_IGNORE = 7,
        [EnumMember]
        SHOW_MESSAGEBOX = 8,
        [EnumMember]
        PollAbort = 9,
        [EnumMember]
        ProgramAction = 10,
        [EnumMember]
        NoConnection = 11
    }
}
