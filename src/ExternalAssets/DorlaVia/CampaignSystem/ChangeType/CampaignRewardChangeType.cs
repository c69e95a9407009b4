namespace Assets.ExternalAssets.DorlaVia.CampaignSystem.ChangeType
{
	/// <summary>
	/// What changed on a season reward.
	/// </summary>
	public enum CampaignRewardChangeType
	{
		Unlocked,
		Claimed
	}
}
