namespace Assets.ExternalAssets.DorlaVia.CampaignSystem.ChangeType
{
	/// <summary>
	/// What changed on a season.
	/// </summary>
	public enum CampaignChangeType
	{
		Explicit,
		Unlock,
		Complete,
		Stars
	}
}
