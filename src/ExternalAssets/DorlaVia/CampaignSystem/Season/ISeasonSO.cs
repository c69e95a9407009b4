using Assets.ExternalAssets.DorlaVia.CampaignSystem.Match;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Reward;

namespace Assets.ExternalAssets.DorlaVia.CampaignSystem.Season
{
	/// <summary>
	/// The saved progress of a season as the season reads it.
	/// </summary>
	public interface ISeasonSO
	{
		bool Unlocked { get; set; }

		bool Completed { get; set; }

		ASeasonMatchSO AddMatch();

		ASeasonMatchSO GetMatch(string matchID);

		bool GetOrAddRewardClaimed(string id, out SeasonRewardSO seasonRewardSO);
	}
}
