namespace RennoMex.Device 
{
	/// <summary>
	/// Aufteilung der Werte für einen Lesemodus des Servers
	/// </summary>
	public enum ServerReadMode:int { 
		STOP_ON_FIRST_READ = 0,
		PERIODICALLY = 1,
		ENDLESS = 2,
		none = 3
	}
}
