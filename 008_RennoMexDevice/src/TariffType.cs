namespace RennoMex.Device
{
	/// <summary>
	/// Zeitbereiche unterschiedlicher Höhe für die Messwerte
	/// </summary>
	public enum TariffType:int { HI=0, LO=1 }
}
