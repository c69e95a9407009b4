using System;
using System.Collections.Generic;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.ChangeType;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Match;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Season;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Assets.ExternalAssets.DorlaVia.CampaignSystem
{
	/// <summary>
	/// Owns the seasons in play order: numbers the matches, links every unlock requirement once all
	/// seasons have loaded their saves, sums the stars and keeps the latest unlocked match.
	/// </summary>
	public abstract class ACampaignsManager : MonoBehaviour
	{
		#region Variables

		/// <summary>
		/// The seasons in play order. Each season must have woken (loaded its save) before this
		/// manager wakes.
		/// </summary>
		public List<ASeason> Seasons = new List<ASeason>();

		private int _totalStars;

		private event Action<CampaignGlobalChangeType> DataChangeEvent;

		#endregion

		#region Properties

		public static ACampaignsManager MainManager { get; private set; }

		public Action<CampaignGlobalChangeType> OnDataChangeEvent { get { return DataChangeEvent; } set { DataChangeEvent = value; } }

		/// <summary>
		/// The progress frontier: the last unlocked match in play order (the first match when none
		/// is unlocked).
		/// </summary>
		public string LatestSeasonID { get; private set; }

		public string LatestMatchID { get; private set; }

		#endregion

		#region Signals

		private Signal<string> _signalOnSeasonSelected = new Signal<string>();

		public Signal<string> SignalOnSeasonSelected { get { return _signalOnSeasonSelected; } }

		private Signal<string, string> _signalOnMatchSelected = new Signal<string, string>();

		public Signal<string, string> SignalOnMatchSelected { get { return _signalOnMatchSelected; } }

		#endregion

		#region Initialization

		protected virtual void Awake()
		{
			MainManager = this;

			int levelNumber = 1;
			for (int i = 0; i < Seasons.Count; i++)
			{
				ASeason season = Seasons[i];
				season.SeasonIndex = i;
				for (ASeasonMatch match = season.GetFirstMatch(); match != null; match = season.GetNextMatch(match.UniqueID.Value))
				{
					match.LevelNumber = levelNumber++;
				}
				season.GlobalChangeSignal.AddListener(OnSeasonGlobalChange);
			}

			RecalcTotalStars();

			// Match requirements first, then season stars, then total stars, so a match with several
			// requirements is judged once all of them are linked.
			for (int i = 0; i < Seasons.Count; i++)
			{
				Seasons[i].LinkMatchRequirementObjects(this);
			}
			for (int i = 0; i < Seasons.Count; i++)
			{
				Seasons[i].LinkSeasonRequirementObjects(this);
			}
			for (int i = 0; i < Seasons.Count; i++)
			{
				Seasons[i].LinkGlobalRequirementObjects(this);
			}

			RefreshLatestMatchProperties();
		}

		protected virtual void OnDestroy()
		{
			for (int i = 0; i < Seasons.Count; i++)
			{
				if (Seasons[i] != null)
				{
					Seasons[i].GlobalChangeSignal.RemoveListener(OnSeasonGlobalChange);
				}
			}

			if (MainManager == this)
			{
				MainManager = null;
			}
		}

		#endregion

		#region Access

		public ASeason GetSeason(string seasonID)
		{
			for (int i = 0; i < Seasons.Count; i++)
			{
				if (Seasons[i].UniqueID.Value == seasonID)
				{
					return Seasons[i];
				}
			}
			return null;
		}

		public ASeasonMatch GetSeasonMatch(string seasonID, string matchID)
		{
			ASeason season = GetSeason(seasonID);
			return season != null ? season.GetSeasonMatch(matchID) : null;
		}

		/// <summary>
		/// The latest match; false when the campaign has none.
		/// </summary>
		public bool GetCurrentMatch(out string seasonID, out string matchID)
		{
			seasonID = LatestSeasonID;
			matchID = LatestMatchID;
			return !string.IsNullOrEmpty(seasonID) && !string.IsNullOrEmpty(matchID);
		}

		/// <summary>
		/// The match after the given one: the next in its season, else the first of the next
		/// season. With none (the last match), the given IDs come back and the result is false.
		/// </summary>
		public bool GetNextMatch(string seasonID, string matchID, out string nextSeasonID, out string nextMatchID)
		{
			nextSeasonID = seasonID;
			nextMatchID = matchID;

			ASeason season = GetSeason(seasonID);
			if (season == null)
			{
				return false;
			}

			ASeasonMatch next = season.GetNextMatch(matchID);
			if (next != null)
			{
				nextMatchID = next.UniqueID.Value;
				return true;
			}

			for (int i = season.SeasonIndex + 1; i < Seasons.Count; i++)
			{
				ASeasonMatch first = Seasons[i].GetFirstMatch();
				if (first != null)
				{
					nextSeasonID = Seasons[i].UniqueID.Value;
					nextMatchID = first.UniqueID.Value;
					return true;
				}
			}
			return false;
		}

		public abstract bool StartMatch(string seasonID, string matchID);

		public int GetTotalStarsUnlocked()
		{
			return _totalStars;
		}

		/// <summary>
		/// The first season in play order whose reward can be claimed, else null.
		/// </summary>
		public ASeason GetSeasonWithClaimableReward()
		{
			for (int i = 0; i < Seasons.Count; i++)
			{
				if (Seasons[i].HasClaimableReward())
				{
					return Seasons[i];
				}
			}
			return null;
		}

		#endregion

		#region Progress

		/// <summary>
		/// Moves the latest match to the last unlocked match in play order.
		/// </summary>
		public void RefreshLatestMatchProperties()
		{
			string latestSeasonID = null;
			string latestMatchID = null;

			for (int i = 0; i < Seasons.Count; i++)
			{
				ASeason season = Seasons[i];
				for (ASeasonMatch match = season.GetFirstMatch(); match != null; match = season.GetNextMatch(match.UniqueID.Value))
				{
					if (latestMatchID == null || match.IsUnlocked)
					{
						latestSeasonID = season.UniqueID.Value;
						latestMatchID = match.UniqueID.Value;
					}
				}
			}

			LatestSeasonID = latestSeasonID;
			LatestMatchID = latestMatchID;
		}

		public void SaveIfNeeded()
		{
			for (int i = 0; i < Seasons.Count; i++)
			{
				Seasons[i].SaveIfNeeded();
			}
		}

		private void RecalcTotalStars()
		{
			_totalStars = 0;
			for (int i = 0; i < Seasons.Count; i++)
			{
				_totalStars += Seasons[i].GetNumberOfUnlockedStars();
			}
		}

		#endregion

		#region Callbacks

		/// <summary>
		/// Forwards every season change; a change of a season's stars also recounts the total and
		/// raises TotalStars.
		/// </summary>
		private void OnSeasonGlobalChange(ASeason season, CampaignGlobalChangeType changeType)
		{
			if (DataChangeEvent != null)
			{
				DataChangeEvent(changeType);
			}

			if (changeType == CampaignGlobalChangeType.SeasonStars)
			{
				RecalcTotalStars();
				if (DataChangeEvent != null)
				{
					DataChangeEvent(CampaignGlobalChangeType.TotalStars);
				}
			}
		}

		#endregion
	}
}
