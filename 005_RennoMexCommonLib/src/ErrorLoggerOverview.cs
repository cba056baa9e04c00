using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace RennoMex.CommonLib
{
    /// <summary>
    /// A class representing a specific error in the system.
    /// </summary>
    public class ErrorLoggerOverview
    {
        
        /// <summary>
        /// Gets nad set the DateTime when the error has been logged.
        /// </summary>
        [DataMember(Name = "Dt")]
        public DateTime ErrorTime { get; set; }

        /// <summary>
        /// Gets and sets the name of the action the error occured in.
        /// </summary>
        [DataMember(Name = "Ac")]
        public string Action { get; set; }

        /// <summary>
        /// Gets and sets the type of the device.
        /// </summary>
        [DataMember(Name = "Dt")]
        public DeviceTypeEnum DeviceType { get; set; }

        /// <summary>
        /// Gets and sets the name of device.
        /// </summary>
        [DataMember(Name = "De")]
        public string Device { get; set; }

        /// <summary>
        /// Gets and sets the reason for error ocurring
        /// </summary>
        [DataMember(Name = "Ec")]
        public string Error { get; set; }

        /// <summary>
        /// Gets and sets extra information that does not belong to the error itself.
        /// </summary>
        [DataMember(Name = "In")]
        public string Info { get; set; }

        /// <summary>
        /// Gets and sets major error information (storing the request or the device info that was trying to process)
        /// </summary>
        [DataMember(Name = "Ed")]
        public string ErrorData { get; set; }

    }


}
