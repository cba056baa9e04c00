namespace RennoMex.Data
{
	/// <summary>
	/// Defines a delegate that will be sent when the database settings have been changed
	/// </summary>
	public delegate void DataBaseSettingsChangedNotification(DataBaseSettings Settings);
}
