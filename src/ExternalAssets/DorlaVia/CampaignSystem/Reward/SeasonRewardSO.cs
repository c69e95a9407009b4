/*
 * Holds one reward's saved unlocked and claimed flags under an ID, and notifies a single delegate
 * only when a flag actually changes. ASeasonSO keeps a list of these, and ASeason binds each to
 * its SeasonReward.
 */
using Assets.ExternalAssets.DorlaVia.CampaignSystem.ChangeType;
using System;
using UnityEngine;

namespace Assets.ExternalAssets.DorlaVia.CampaignSystem.Reward
{
	[Serializable]
	public class SeasonRewardSO
	{
		public string ID;

		[SerializeField]
		private bool _unlocked;

		[SerializeField]
		private bool _claimed;

		private event Action<CampaignRewardChangeType> ChangeEvent;

		/// <summary>
		/// Exposes the backing delegate itself, so assigning replaces every subscriber rather than
		/// adding one.
		/// </summary>
		public Action<CampaignRewardChangeType> OnChangeEvent { get { return ChangeEvent; } set { ChangeEvent = value; } }

		public bool Unlocked { get { return _unlocked; } set { SetUnlocked(value); } }

		public bool Claimed { get { return _claimed; } set { SetClaimed(value); } }

		public SeasonRewardSO() { }

		/// <summary>
		/// The Claimed setter runs before anything can subscribe, so construction raises no event.
		/// </summary>
		public SeasonRewardSO(string id, bool claimed)
		{
			ID = id;
			Claimed = claimed;
		}

		private void SetUnlocked(bool unlocked)
		{
			if (_unlocked != unlocked)
			{
				_unlocked = unlocked;
				if (ChangeEvent != null) ChangeEvent(CampaignRewardChangeType.Unlocked);
			}
		}

		private void SetClaimed(bool claimed)
		{
			if (_claimed != claimed)
			{
				_claimed = claimed;
				if (ChangeEvent != null) ChangeEvent(CampaignRewardChangeType.Claimed);
			}
		}
	}
}
