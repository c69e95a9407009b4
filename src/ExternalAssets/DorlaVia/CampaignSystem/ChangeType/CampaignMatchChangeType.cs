namespace Assets.ExternalAssets.DorlaVia.CampaignSystem.ChangeType
{
	/// <summary>
	/// What changed on a season match.
	/// </summary>
	public enum CampaignMatchChangeType
	{
		Explicit,
		Unlock,
		Stars,
		Others
	}
}
