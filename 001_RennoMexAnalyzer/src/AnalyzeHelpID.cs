namespace RennoMex.Analyzer
{
	/// <summary>
	/// Topic ids of the analyzer in the help file; AnalyzeUtils.HelpEvent passes the value as the
	/// topic id.
	/// </summary>
	public enum AnalyzeHelpID
	{
		IDH_TELLARIA_GRAPH = 1
	}
}
