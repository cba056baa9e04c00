using System;
using RennoMex.CommonLib;

namespace RennoMex.Analyzer
{
	/// <summary>
	/// A stored device as the device menu offers it: its type, its unique identification and its
	/// description.
	/// </summary>
	public class DeviceTypeAndId
	{
		public DeviceTypeEnum DeviceType { get; set; }

		public uint UniqueId { get; set; }

		public string DeviceDescription { get; set; }
	}
}
