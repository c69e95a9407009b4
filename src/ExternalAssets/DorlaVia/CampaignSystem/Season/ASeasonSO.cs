/*
 * Serializable save state for one season: ID, name, unlocked and completed flags, and a list of
 * per-reward records, with match records left to subclasses through the abstract accessors.
 * Unlocked and Completed raise a change event only on a real change. Reset writes the fields
 * directly and raises nothing.
 */
using Assets.ExternalAssets.DorlaVia.CampaignSystem.ChangeType;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Match;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Reward;
using Assets.Scripts.Core.Saving;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.ExternalAssets.DorlaVia.CampaignSystem.Season
{
	public abstract class ASeasonSO : ASaveObject, ISeasonSO
	{
		#region Variables

		[SerializeField]
		private string _id;

		[SerializeField]
		private string _name;

		[SerializeField]
		private bool _unlocked;

		[SerializeField]
		private bool _completed;

		[field: SerializeField]
		public List<SeasonRewardSO> Rewards { get; set; }

		private event Action<CampaignSOChangeType> ChangeEvent;

		/// <summary>
		/// Exposes the backing delegate itself, so assignment replaces all subscribers.
		/// </summary>
		public Action<CampaignSOChangeType> OnChangeEvent { get { return ChangeEvent; } set { ChangeEvent = value; } }
		#endregion

		#region Properties

		public string ID { get { return _id; } set { _id = value; } }

		public string Name { get { return _name; } set { _name = value; } }

		public bool Unlocked { get { return _unlocked; } set { SetUnlocked(value); } }

		public bool Completed { get { return _completed; } set { SetCompleted(value); } }

		#endregion

		#region WriteDefaults

		public void Reset(string name, bool unlocked, bool completed)
		{
			_name = name;
			_unlocked = unlocked;
			_completed = completed;
		}

		/// <summary>
		/// Goes through the property setters, so flags that were true fire Unlock or Complete
		/// events when cleared; Rewards is replaced by an empty list.
		/// </summary>
		public override void WriteDefaults()
		{
			ID = null;
			Name = null;
			Unlocked = false;
			Completed = false;
			Rewards = new List<SeasonRewardSO>();
		}

		public abstract ASeasonMatchSO AddMatch();

		public abstract ASeasonMatchSO GetMatch(int index);

		public abstract ASeasonMatchSO GetMatch(string matchID);

		public abstract int GetMatchCount();

		#endregion

		#region SetVariables

		private void SetUnlocked(bool unlocked)
		{
			if (_unlocked != unlocked)
			{
				_unlocked = unlocked;
				if (ChangeEvent != null) ChangeEvent(CampaignSOChangeType.Unlock);
			}
		}

		private void SetCompleted(bool completed)
		{
			if (_completed != completed)
			{
				_completed = completed;
				if (ChangeEvent != null) ChangeEvent(CampaignSOChangeType.Complete);
			}
		}

		#endregion

		/// <summary>
		/// Sums Stars over the match records by index; for example, 1, 3 and 2 stars give 6. With
		/// no matches the result is 0.
		/// </summary>
		public int NumOfUnlockedStars()
		{
			int NumOfStars = 0;
			if (GetMatchCount() > 0)
			{
				for (int i = GetMatchCount(), j = 0; j < i; j++)
				{
					ASeasonMatchSO match = GetMatch(j);
					NumOfStars += match.Stars;
				}
				return NumOfStars;
			}
			return 0;
		}

		/// <summary>
		/// Linear search by ID that returns the first matching record, or null when the list is
		/// missing or has no such entry.
		/// </summary>
		public SeasonRewardSO GetRewardClaimed(string id)
		{
			if (Rewards != null)
			{
				for (int i = Rewards.Count, j = 0; j < i; j++)
				{
					if (Rewards[j].ID == id) return Rewards[j];
				}
			}
			return null;
		}

		/// <summary>
		/// Returns true only when it created the record, appending a new unclaimed entry and
		/// creating the list if needed. Either way, the out value holds the record now stored in
		/// Rewards.
		/// </summary>
		public bool GetOrAddRewardClaimed(string id, out SeasonRewardSO seasonRewardSO)
		{
			SeasonRewardSO claimedRewardSO = GetRewardClaimed(id);
			if (claimedRewardSO == null)
			{
				claimedRewardSO = new SeasonRewardSO(id, false);
				if (Rewards == null) Rewards = new List<SeasonRewardSO>();
				Rewards.Add(claimedRewardSO);
				seasonRewardSO = claimedRewardSO;
				return true;
			}
			seasonRewardSO = claimedRewardSO;
			return false;
		}
	}
}
