/*
 * Delegate signatures for device callbacks: logger reads, percent progress, checked-item updates
 * and exception notification.
 */
using System;

namespace RennoMex.Device
{
    public delegate void DeviceReadLoggerData(DeviceBase device, bool importData);
    public delegate void SetPercentDelegate(double percentValue);
    public delegate void SetCheckedItemDelegate();
    public delegate void NotifyExceptionDelegate(Exception catchedException);
}
