/*
 * Ties a season reward to its star requirement and its saved state. When the requirement unlocks,
 * the save's Unlocked flag is set, and the save's change event reaches ChangeSignal through the
 * subscription made in the SeasonRewardSO setter. An unlock that fires while no save is assigned
 * is dropped, so the save has to be assigned before linking.
 */
using System;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.ChangeType;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.IDs;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.UnlockRequirement;
using Assets.Scripts.Data.ConditionalReward;
using UnityEngine;

namespace Assets.ExternalAssets.DorlaVia.CampaignSystem.Reward
{
	/// <summary>
	/// A season reward (the briefcase on the campaign map): it becomes claimable when its season
	/// reaches CompletionSeasonRequirement's stars, and pays Reward once.
	/// </summary>
	[Serializable]
	public class SeasonReward : ASeasonReward
	{
		#region Variables

		public SeasonRewardPresetID PresetID;
		public Sprite RewardIcon;
		public MultiReward Reward;
		public SeasonStarRequirement CompletionSeasonRequirement;

		[NonSerialized]
		private SeasonRewardSO _seasonRewardSO;

		#endregion

		#region Properties

		/// <summary>
		/// The saved state; its changes are forwarded to ChangeSignal.
		/// </summary>
		public SeasonRewardSO SeasonRewardSO
		{
			get { return _seasonRewardSO; }
			set
			{
				// Unsubscribing the old save first means a replaced save no longer raises this
				// reward's signal, and assigning the same save again keeps one subscription.
				if (_seasonRewardSO != null)
				{
					_seasonRewardSO.OnChangeEvent -= DispatchChangeSignal;
				}
				_seasonRewardSO = value;
				if (_seasonRewardSO != null)
				{
					_seasonRewardSO.OnChangeEvent += DispatchChangeSignal;
				}
			}
		}

		public bool IsRequirementCompleted { get { return _seasonRewardSO != null && _seasonRewardSO.Unlocked; } }

		#endregion

		#region Methods

		public void LinkRequirementObjects(ACampaignsManager aCampaignsManager)
		{
			// The handler is attached before linking, so an unlock raised during linking is
			// caught.
			CompletionSeasonRequirement.OnUnlockEvent += OnRequirementUnlock;
			CompletionSeasonRequirement.LinkToSourceObject(aCampaignsManager);
		}

		public bool IsClaimed()
		{
			return _seasonRewardSO != null && _seasonRewardSO.Claimed;
		}

		public void SetClaimed(bool claimed)
		{
			// Requires SeasonRewardSO to be assigned, as the save is used directly.
			_seasonRewardSO.Claimed = claimed;
		}

		private void OnRequirementUnlock()
		{
			if (_seasonRewardSO != null)
			{
				_seasonRewardSO.Unlocked = true;
			}
		}

		#endregion
	}
}
