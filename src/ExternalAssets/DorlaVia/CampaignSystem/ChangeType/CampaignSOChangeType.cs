namespace Assets.ExternalAssets.DorlaVia.CampaignSystem.ChangeType
{
	/// <summary>
	/// What changed in a season's saved data.
	/// </summary>
	public enum CampaignSOChangeType
	{
		Unlock,
		Complete
	}
}
