using System;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.ChangeType;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.IDs;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.UnlockRequirement;
using strange.extensions.signal.impl;

namespace Assets.ExternalAssets.DorlaVia.CampaignSystem.Match
{
	/// <summary>
	/// One match of a season: its ID, its unlock requirements and, through MatchSO, its saved stars
	/// and unlock state.
	/// </summary>
	[Serializable]
	public abstract class ASeasonMatch
	{
		#region Variables

		public CampaignMatchPresetID UniqueID;

		/// <summary>
		/// A NoLock match is always playable (the first match of the campaign).
		/// </summary>
		public bool NoLock;

		public MatchUnlockRequirement MatchRequirement;
		public SeasonStarRequirement SeasonRequirement;
		public TotalStarRequirement TotalStarsRequirement;

		[NonSerialized]
		private ASeasonMatchSO _matchSO;

		[NonSerialized]
		private Signal<ASeasonMatch, CampaignMatchChangeType> _changeSignal = new Signal<ASeasonMatch, CampaignMatchChangeType>();

		#endregion

		#region Properties

		public ASeasonMatchSO MatchSO { get { return _matchSO; } set { _matchSO = value; } }

		public Signal<ASeasonMatch, CampaignMatchChangeType> ChangeSignal { get { return _changeSignal; } }

		public bool IsUnlocked { get { return NoLock || (_matchSO != null && _matchSO.Unlocked); } }

		public bool IsLocked { get { return !IsUnlocked; } }

		/// <summary>
		/// 1-based position of the match in the whole campaign, set by the manager.
		/// </summary>
		public int LevelNumber { get; set; }

		#endregion

		#region Stars

		public int GetNumberOfUnlockedStars()
		{
			return _matchSO != null ? _matchSO.Stars : 0;
		}

		/// <summary>
		/// Dispatches Stars only on a real change; the season then recounts and saves.
		/// </summary>
		public void SetNumberOfUnlockedStars(int stars)
		{
			if (_matchSO.Stars != stars)
			{
				_matchSO.Stars = stars;
				_changeSignal.Dispatch(this, CampaignMatchChangeType.Stars);
			}
		}

		#endregion

		#region Requirements

		public void LinkMatchRequirementObjects(ACampaignsManager aCampaignsManager)
		{
			LinkRequirement(MatchRequirement, aCampaignsManager);
		}

		public void LinkCampaignRequirementObjects(ACampaignsManager aCampaignsManager)
		{
			LinkRequirement(SeasonRequirement, aCampaignsManager);
		}

		public void LinkGlobalRequirementObjects(ACampaignsManager aCampaignsManager)
		{
			LinkRequirement(TotalStarsRequirement, aCampaignsManager);
		}

		private void LinkRequirement(IUnlockRquirement requirement, ACampaignsManager aCampaignsManager)
		{
			if (requirement == null || !requirement.IsEnabled)
			{
				return;
			}

			requirement.OnUnlockEvent += OnRequirementUnlock;
			requirement.LinkToSourceObject(aCampaignsManager);
		}

		/// <summary>
		/// The match unlocks once every enabled requirement is met; it never locks again.
		/// </summary>
		private void OnRequirementUnlock()
		{
			if (_matchSO == null || _matchSO.Unlocked)
			{
				return;
			}

			if (!IsMet(MatchRequirement) || !IsMet(SeasonRequirement) || !IsMet(TotalStarsRequirement))
			{
				return;
			}

			_matchSO.Unlocked = true;
			_changeSignal.Dispatch(this, CampaignMatchChangeType.Unlock);
		}

		private static bool IsMet(IUnlockRquirement requirement)
		{
			return requirement == null || !requirement.IsEnabled || requirement.Unlocked;
		}

		#endregion
	}
}
