/*
 * Builds the level settings of a campaign match. It looks up the season, then the match inside it,
 * and copies their fields onto a new CampaignLevelSettings, with the AI opponent as Card1 and the
 * player's current card as Card2. The static Instance points at the most recently woken manager
 * and is cleared only by that same manager on destroy.
 */
using Assets.ExternalAssets.DorlaVia.CampaignSystem;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.SoccerSystem;
using Assets.Scripts.Objects.LeveledCards.Presets;
using Assets.Scripts.Screens.LevelScreen;
using Assets.Scripts.Objects.PowerUp;
using static Assets.Scripts.Data.GlobalData;
using UnityEngine;

namespace Assets.Scripts.SoccerMatchManager
{
	/// <summary>
	/// The soccer campaign: builds the level settings of a campaign match from its season and
	/// match data.
	/// </summary>
	public class SoccerCampaignsManager : BaseSoccerCampaignsManager
	{
		#region Instance

		/// <summary>
		/// The manager of the boot objects; null until it wakes and after it is destroyed.
		/// </summary>
		public static SoccerCampaignsManager Instance { get; private set; }

		/// <summary>
		/// Instance is set before base.Awake, so it is already available while the base class
		/// wakes.
		/// </summary>
		protected override void Awake()
		{
			Instance = this;
			base.Awake();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Without this check, destroying an older manager would clear the Instance that a
			// newer one had set.
			if (Instance == this)
			{
				Instance = null;
			}
		}

		#endregion

		#region LevelSettings

		/// <summary>
		/// Card1 is the AI opponent of the match (the season's opponent at OpponentIndex); Card2 is
		/// the player's current card with its own quality and shields. Null for an unknown match.
		/// </summary>
		public override ICampaignLevelSettings GetCampaignLevelSettings(string seasonID, string matchID)
		{
			SoccerSeason season = GetSoccerSeason(seasonID);
			// A missing season and a missing match both end in the logged error and a null result.
			SoccerMatch match = season != null ? season.GetSoccerSeasonMatch(matchID) : null;
			if (match == null)
			{
				Debug.LogErrorFormat("[SoccerCampaignsManager].GetCampaignLevelSettings() - no match {0} {1}", seasonID, matchID);
				return null;
			}

			CampaignLevelSettings lvlSettings = new CampaignLevelSettings();
			lvlSettings.SeasonID = seasonID;
			lvlSettings.MatchID = matchID;
			lvlSettings.LevelNumber = match.LevelNumber;
			lvlSettings.MatchStarsPreset = season.MatchStarsPreset;
			lvlSettings.UnlockedStars = match.GetNumberOfUnlockedStars();
			lvlSettings.OpponentScale = match.OpponentScale;

			lvlSettings.Opponent1 = season.Opponent1;
			lvlSettings.Opponent2 = season.Opponent2;
			lvlSettings.Opponent3 = season.Opponent3;
			lvlSettings.Opponent4 = season.Opponent4;
			lvlSettings.Level1 = match.Opponent1Level;
			lvlSettings.Level2 = match.Opponent2Level;
			lvlSettings.Level3 = match.Opponent3Level;
			lvlSettings.Level4 = match.Opponent4Level;

			lvlSettings.MatchTime = match.MatchTime;
			lvlSettings.MaxActivePowerUps = match.MaxPowerUps;
			lvlSettings.GraphicPreset = season.GraphicPreset;
			// The match's own power-up preset is used first; the season's default applies only
			// when the match has none.
			lvlSettings.PowerUpPreset = match.PowerUpPreset != null ? match.PowerUpPreset : season.DefaultPowerUpPreset;
			lvlSettings.LevelObjects = match.LevelObjects;

			CardID userCardID = CampaignGlobalData.CurrentLeveledCardID;

			// OpponentIndex picks both the season's opponent card and the match's level for that
			// opponent.
			lvlSettings.Card1Setup.CardID = season.GetOpponent(match.OpponentIndex);
			lvlSettings.Card1Setup.Level = match.GetOpponentLevel(match.OpponentIndex);
			lvlSettings.Card1Setup.MainBrain = season.DefaultBrain;
			lvlSettings.Card1Setup.AIPreset = match.AIPreset;
			lvlSettings.Card1Setup.ControlType = PlayerControlType.AI;
			// The chained assignment sets Quality and then copies the same value to
			// OriginalQuality, so both start equal.
			lvlSettings.Card1Setup.OriginalQuality = lvlSettings.Card1Setup.Quality = match.OpponentQuality;
			lvlSettings.Card1Setup.ShieldProviderType = ShieldDataProvider.ProviderType.PresetValue;
			// The AI's shields come from a preset value, and BaseShields is both its starting
			// count and its cap.
			lvlSettings.Card1Setup.ShieldPresetValue = match.BaseShields;
			lvlSettings.Card1Setup.MaxShields = match.BaseShields;

			lvlSettings.Card2Setup.CardID = userCardID;
			lvlSettings.Card2Setup.ControlType = PlayerControlType.Channel1;
			lvlSettings.Card2Setup.OriginalQuality = lvlSettings.Card2Setup.Quality = CardQualityUtils.GetPlayerQuality(userCardID);
			// The player's shields are taken from currency rather than a preset. ShieldPresetValue
			// is therefore 0, and only MaxShields, read from CardQualityUtils for the card, bounds
			// them.
			lvlSettings.Card2Setup.ShieldProviderType = ShieldDataProvider.ProviderType.Currency;
			lvlSettings.Card2Setup.ShieldPresetValue = 0;
			lvlSettings.Card2Setup.MaxShields = CardQualityUtils.GetPlayerMaxShields(userCardID);

			return lvlSettings;
		}

		#endregion
	}
}
