/*
 * Event data carrying a single StatusLabelEnum value, fixed when the constructor runs, for
 * interface status events.
 */
using System;
using System.IO.Ports;

namespace RennoMex.CommonLib
{
    public class InterfaceStatusEventArgs : EventArgs
    {
        #region Properties
        public StatusLabelEnum InterfaceStatus { get; set; }
        #endregion Properties

        #region Constructors
        public InterfaceStatusEventArgs( StatusLabelEnum interfaceStatus )
        {
            this.InterfaceStatus = interfaceStatus;
        }
        #endregion Constructors
    }
}
