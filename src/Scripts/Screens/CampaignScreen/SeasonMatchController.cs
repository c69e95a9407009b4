using System;
using Assets.ExternalAssets.DorlaVia.CampaignSystem;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.IDs;
using ChangeType = Assets.ExternalAssets.DorlaVia.CampaignSystem.ChangeType;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Match;
using Assets.Scripts.Screens.CampaignScreen.Display;
using UnityEngine;

namespace Assets.Scripts.Screens.CampaignScreen
{
	/// <summary>
	/// Controller of SeasonMatchView
	/// </summary>
	public class SeasonMatchController : MonoBehaviour
	{
		#region field members

		/// <summary>
		/// The match reference ID
		/// </summary>
		public CampaignMatchPresetID UniqueID;

		/// <summary>
		/// The view to control
		/// </summary>
		public SeasonMatchView View;

		/// <summary>
		/// The match
		/// </summary>
		private ASeasonMatch _match;

		/// <summary>
		/// True if match is selected (from lasted played) otherwise false
		/// </summary>
		private bool _isSelected;

		#endregion

		#region properties

		/// <summary>
		/// The match
		/// </summary>
		public ASeasonMatch Match
		{
			set
			{
				if (_match != null)
				{
					// Unsubscribe from the previous match first so a controller reused for another
					// match never keeps reacting to the old one's changes.
					_match.ChangeSignal.RemoveListener(OnMatchDataChange);
					_match = null;
				}

				if (value != null)
				{
					_match = value;
					_match.ChangeSignal.AddListener(OnMatchDataChange);
					// Pushes the current match state to the view at once, since the change signal
					// only fires on later changes.
					OnMatchDataChange(_match, ChangeType.CampaignMatchChangeType.Explicit);
				}
			}
			get { return _match; }
		}

		/// <summary>
		/// True if match is selected (from lasted played) otherwise false
		/// </summary>
		public bool IsSelected
		{
			set
			{
				_isSelected = value;
				if (View != null)
				{
					View.SetLatestState(_isSelected);
				}
			}
			get { return _isSelected; }
		}

		#endregion

		#region signals

		private event Action<string> MatchClickEvent;

		/// <summary>
		/// Event fired when the match has being clicked
		/// </summary>
		public Action<string> OnMatchClickEvent { get { return MatchClickEvent; } set { MatchClickEvent = value; } }

		/// <summary>
		/// Dispatches the click event.
		/// </summary>
		public void DispatchClickEvent()
		{
			// With no subscriber the click is dropped silently.
			if (MatchClickEvent != null)
			{
				MatchClickEvent(UniqueID.Value);
			}
		}

		#endregion

		#region methods

		/// <summary>
		/// MonoBehaviour -> OnEnable()
		/// </summary>
		private void OnEnable()
		{
			if (View != null)
			{
				View.OnClickEvent += OnMatchClicked;
			}
		}

		/// <summary>
		/// MonoBehaviour -> OnDisable()
		/// </summary>
		private void OnDisable()
		{
			if (View != null)
			{
				View.OnClickEvent -= OnMatchClicked;
			}

			// Clearing the match on disable removes the change listener, so a disabled controller
			// is not kept alive or updated by the match.
			Match = null;
		}

		/// <summary>
		/// Called when match is being clicked
		/// </summary>
		private void OnMatchClicked()
		{
			DispatchClickEvent();
		}

		private void OnMatchDataChange(ASeasonMatch match, ChangeType.CampaignMatchChangeType changeType)
		{
			if (View != null)
			{
				// Only unlocked matches can be pressed; the locked overlay is always the opposite
				// of the button state.
				View.SetButtonEnabled(match.IsUnlocked);
				View.SetLockedState(!match.IsUnlocked);
				View.SetStars(match.GetNumberOfUnlockedStars());
				// Reapplies the selected flag because a data refresh redraws the whole view.
				View.SetLatestState(_isSelected);
				View.SetLevelNumber(match.LevelNumber);
			}
		}

		#endregion
	}
}
