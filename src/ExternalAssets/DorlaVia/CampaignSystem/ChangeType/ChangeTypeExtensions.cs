/*
 * Widens change types step by step so one change can be reported upward: a saved-data change
 * becomes a season change, and season, match and reward changes become global ones. Each mapping
 * is a switch whose default branch takes every value not named.
 */
namespace Assets.ExternalAssets.DorlaVia.CampaignSystem.ChangeType
{
	/// <summary>
	/// Maps the change types of the saved data, seasons, matches and rewards to the season and
	/// global change types.
	/// </summary>
	public static class ChangeTypeExtensions
	{
		public static CampaignChangeType ToCampaignType(this CampaignSOChangeType changeType)
		{
			switch (changeType)
			{
				case CampaignSOChangeType.Complete:
					return CampaignChangeType.Complete;
				// Unlock, the only other value, lands here and stays Unlock.
				default:
					return CampaignChangeType.Unlock;
			}
		}

		public static CampaignGlobalChangeType ToCampaignGlobalType(this CampaignChangeType changeType)
		{
			switch (changeType)
			{
				case CampaignChangeType.Unlock:
					return CampaignGlobalChangeType.CampaignUnlock;
				case CampaignChangeType.Complete:
					return CampaignGlobalChangeType.CampaignCompleted;
				// SeasonStars is the global type on which ACampaignsManager recounts the total
				// stars and raises TotalStars.
				case CampaignChangeType.Stars:
					return CampaignGlobalChangeType.SeasonStars;
				// Explicit and any unnamed value map to Explicit.
				default:
					return CampaignGlobalChangeType.Explicit;
			}
		}

		public static CampaignGlobalChangeType ToCampaignGlobalType(this CampaignMatchChangeType changeType)
		{
			switch (changeType)
			{
				case CampaignMatchChangeType.Unlock:
					return CampaignGlobalChangeType.MatchUnlock;
				case CampaignMatchChangeType.Stars:
					return CampaignGlobalChangeType.MatchStars;
				case CampaignMatchChangeType.Others:
					return CampaignGlobalChangeType.MatchOthers;
				default:
					return CampaignGlobalChangeType.Explicit;
			}
		}

		public static CampaignGlobalChangeType ToCampaignGlobalType(this CampaignRewardChangeType changeType)
		{
			switch (changeType)
			{
				case CampaignRewardChangeType.Claimed:
					return CampaignGlobalChangeType.RewardClaimed;
				// Unlocked lands here.
				default:
					return CampaignGlobalChangeType.RewardUnlocked;
			}
		}
	}
}
