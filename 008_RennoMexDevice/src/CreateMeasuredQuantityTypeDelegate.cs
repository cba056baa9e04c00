/*
 * Delegate that builds a MeasuredQuantityType for a given device type.
 */
namespace RennoMex.Device
{
    using RennoMex.CommonLib;
	public delegate MeasuredQuantityType CreateMeasuredQuantityTypeDelegate(DeviceTypeEnum DeviceType);
}
