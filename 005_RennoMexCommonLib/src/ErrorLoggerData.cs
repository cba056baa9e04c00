using System;
using Microsoft.Win32;
using System.Runtime.Serialization;
using System.Net.Mail;
using System.Net.NetworkInformation;

namespace RennoMex.CommonLib
{
    /// <summary>
    /// Class containing the error data for logging a bug.
    /// </summary>
    public class ErrorLoggerData
    {
        #region Properties
        /// <summary>
        /// Get or Sets the error time
        /// </summary>
        [DataMemberAttribute(Name = "Dt")]
        public DateTime ErrorTime { get; set; }

        /// <summary>
        /// Get or Sets the error action
        /// </summary>
        [DataMemberAttribute(Name = "Ac")]
        public ErrorAction Action { get; set; }

        /// <summary>
        /// Get or Sets the device type
        /// </summary>
        [DataMemberAttribute(Name = "Dt")]
        public DeviceTypeEnum DeviceType { get; set; }

        /// <summary>
        /// Get or Sets the type of device
        /// </summary>
        [DataMemberAttribute(Name = "De")]
        public String Device { get; set; }

        /// <summary>
        /// Error Number in GlobalResources
        /// </summary>
        [DataMemberAttribute(Name = "Ec")]
        public ErrorCode ErrorCode { get; set; }

        /// <summary>
        /// Error information
        /// </summary>
        [DataMemberAttribute(Name = "In")]
        public string Info { get; set; }

        /// <summary>
        /// Error data
        /// </summary>
        [DataMemberAttribute(Name = "Ed")]
        public String ErrorData { get; set; }

        /// <summary>
        /// Message of AnalyzerLibraryException
        /// </summary>
        [DataMemberAttribute(Name = "Me")]
        public String Message { get; set; }

        /// <summary>
        /// Response of AnalyzerLibraryException
        /// </summary>
        [DataMemberAttribute(Name = "Re")]
        public String Response { get; set; }
        #endregion Properties

        #region Constructor
        /// <summary>
        /// Parameterless constructor so a serializer can create the object before filling its
        /// members.
        /// </summary>
        public ErrorLoggerData()
        {
        }
        #endregion Constructor
    }
}
