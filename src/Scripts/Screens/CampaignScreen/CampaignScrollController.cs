using System;
using System.Collections.Generic;
using Assets.ExternalAssets.DorlaVia.CampaignSystem;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.IDs;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Season;
using Assets.Scripts.Screens.CampaignScreen.Display;
using UnityEngine;

namespace Assets.Scripts.Screens.CampaignScreen
{
	/// <summary>
	/// The campaign map: one page per season, of which the selected one is shown. It links the
	/// page's match tiles, season reward and progress to the season data, and turns a tile click
	/// into the manager's match selection.
	/// </summary>
	public class CampaignScrollController : MonoBehaviour
	{
		/// <summary>
		/// The objects of one season's page.
		/// </summary>
		[Serializable]
		public class SeasonPage
		{
			public SeasonPresetID SeasonID;
			public CampaignView View;
			public SeasonMatchController[] Matches;
			public BriefcaseRewardController Reward;
			public CampaignProgressDisplay Progress;
		}

		public SeasonTabController[] Tabs;
		public List<SeasonPage> Pages = new List<SeasonPage>();
		public LastLevelPointerController LastLevelPointer;

		private string _shownSeasonID;

		private void Awake()
		{
			for (int i = 0; i < Pages.Count; i++)
			{
				string seasonID = Pages[i].SeasonID.Value;
				for (int j = 0; j < Pages[i].Matches.Length; j++)
				{
					Pages[i].Matches[j].OnMatchClickEvent += matchID => OnMatchClicked(seasonID, matchID);
				}
			}
		}

		private void OnEnable()
		{
			ACampaignsManager.MainManager.SignalOnSeasonSelected.AddListener(JumpToCampaign);

			if (_shownSeasonID == null)
			{
				JumpToCampaign(ACampaignsManager.MainManager.LatestSeasonID);
			}
		}

		private void OnDisable()
		{
			if (ACampaignsManager.MainManager != null)
			{
				ACampaignsManager.MainManager.SignalOnSeasonSelected.RemoveListener(JumpToCampaign);
			}
		}

		/// <summary>
		/// Shows the page of the given season and selects its tab. An unknown or locked season is
		/// not shown.
		/// </summary>
		public void JumpToCampaign(string seasonID)
		{
			ACampaignsManager manager = ACampaignsManager.MainManager;
			ASeason season = manager.GetSeason(seasonID);
			if (season == null || !season.IsUnlocked)
			{
				return;
			}

			_shownSeasonID = seasonID;

			for (int i = 0; i < Tabs.Length; i++)
			{
				Tabs[i].SetSelected(Tabs[i].UniqueID.Value == seasonID);
			}

			Transform latestTile = null;
			for (int i = 0; i < Pages.Count; i++)
			{
				SeasonPage page = Pages[i];
				bool shown = page.SeasonID.Value == seasonID;
				page.View.gameObject.SetActive(shown);
				if (!shown)
				{
					continue;
				}

				for (int j = 0; j < page.Matches.Length; j++)
				{
					SeasonMatchController tile = page.Matches[j];
					bool latest = seasonID == manager.LatestSeasonID && tile.UniqueID.Value == manager.LatestMatchID;
					tile.IsSelected = latest;
					tile.Match = season.GetSeasonMatch(tile.UniqueID.Value);
					if (latest)
					{
						latestTile = tile.transform;
					}
				}

				if (page.Reward != null)
				{
					page.Reward.Season = season;
				}
				if (page.Progress != null)
				{
					page.Progress.SetProgressDisplay(season);
				}
			}

			if (LastLevelPointer != null)
			{
				LastLevelPointer.PointAt(latestTile);
			}
		}

		private void OnMatchClicked(string seasonID, string matchID)
		{
			ACampaignsManager.MainManager.SignalOnMatchSelected.Dispatch(seasonID, matchID);
		}
	}
}
