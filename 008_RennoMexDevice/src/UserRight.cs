/*
 * Flag set of user rights, one bit each, combined by OR; AllRights (2047) sets all eleven bits.
 */
using System;

namespace RennoMex.Device
{
	[FlagsAttribute]
	public enum UserRight
	{
		None = 0,
		Config = 1,
		Rtc = 2,
		Limit = 4,
		MinMax = 8,
		Meters = 16,
		Logger = 32,
		Lists = 64,
		Disturb = 128,
		Trim = 256,
		Simu = 512,
		Confirm = 1024,
		AllRights = 2047,
	};
}
