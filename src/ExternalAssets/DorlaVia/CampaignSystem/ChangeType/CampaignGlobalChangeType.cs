namespace Assets.ExternalAssets.DorlaVia.CampaignSystem.ChangeType
{
	/// <summary>
	/// Any change of the campaign, as forwarded by the seasons to the manager.
	/// </summary>
	public enum CampaignGlobalChangeType
	{
		Explicit,
		CampaignUnlock,
		CampaignCompleted,
		SeasonStars,
		TotalStars,
		MatchUnlock,
		MatchStars,
		MatchOthers,
		RewardUnlocked,
		RewardClaimed
	}
}
