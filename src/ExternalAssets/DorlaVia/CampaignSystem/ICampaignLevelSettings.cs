namespace Assets.ExternalAssets.DorlaVia.CampaignSystem
{
	/// <summary>
	/// Settings of a campaign match, telling which season and match they start.
	/// </summary>
	public interface ICampaignLevelSettings
	{
		string SeasonID { get; }

		string MatchID { get; }
	}
}
