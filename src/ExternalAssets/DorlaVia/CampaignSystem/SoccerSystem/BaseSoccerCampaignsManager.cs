/*
 * Starts soccer campaign matches. It resolves the current or requested season and match, and
 * fetches level settings from an overridable hook. It then records the chosen match as the last
 * one in global campaign data, saves that data and switches to the level screen.
 */
using Assets.Scripts.Core.Saving;
using Assets.Scripts.Data;
using static Assets.Scripts.Core.Game;
using System;
using Assets.Scripts.Core.View.Screen;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Season;

namespace Assets.ExternalAssets.DorlaVia.CampaignSystem.SoccerSystem
{
	[System.Serializable]
	public class BaseSoccerCampaignsManager : ACampaignsManager
	{
		#region StaticListener

		public BaseSoccerCampaignsManager() { }

		#endregion

		#region Accessors

		public SoccerSeason GetSoccerSeason(string seasonID)
		{
			return (SoccerSeason)GetSeason(seasonID);
		}

		public SoccerMatch GetSoccerSeasonMatch(string seasonID, string matchID)
		{
			return (SoccerMatch)GetSeasonMatch(seasonID, matchID);
		}

		#endregion

		#region MatchStart

		/// <summary>
		/// Returns false when there is no current match, when either ID is empty, or when the match
		/// is locked; otherwise it defers to StartMatch.
		/// </summary>
		public bool StartCurrentMatch()
		{
			string seasonID;
			string matchID;

			if (GetCurrentMatch(out seasonID, out matchID))
			{
				if (!string.IsNullOrEmpty(seasonID) && !string.IsNullOrEmpty(matchID))
				{
					if (GetSeason(seasonID).GetSeasonMatch(matchID).IsLocked)
						return false;
					return StartMatch(seasonID, matchID);
				}
			}
			return false;
		}

		/// <summary>
		/// This base returns null, so StartMatch by IDs logs a warning and returns false unless a
		/// subclass overrides it.
		/// </summary>
		public virtual ICampaignLevelSettings GetCampaignLevelSettings(string seasonID, string matchID)
		{
			// Implement by the extending class
			return null;
		}

		public override bool StartMatch(string seasonID, string matchID)
		{
			ICampaignLevelSettings lvlSettings = GetCampaignLevelSettings(seasonID, matchID);
			if (lvlSettings == null)
			{
				Debug.LogWarningFormat("Unable to get Level settings for {0} {1}", seasonID, matchID);
				return false;
			}
			return StartMatch(lvlSettings);
		}

		public bool StartMatch(ICampaignLevelSettings lvlSettings)
		{
			if (lvlSettings == null) return false;
			GlobalData.CampaignGlobalData.LastCampID = lvlSettings.SeasonID;
			GlobalData.CampaignGlobalData.LastCampMatchID = lvlSettings.MatchID;
			GlobalData.CampaignGlobalDS.Save();
			ScreenMgr.ChangeScreen(ScreenIDs.LEVEL_SCREEN, lvlSettings);
			return true;
		}
		#endregion
	}
}
