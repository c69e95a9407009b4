using Assets.ExternalAssets.DorlaVia.CampaignSystem;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.IDs;
using ChangeType = Assets.ExternalAssets.DorlaVia.CampaignSystem.ChangeType;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Season;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Screens.CampaignScreen.Display;
using Assets.Scripts.Windows;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Screens.CampaignScreen
{
	/// <summary>
	/// Controller of SeasonTabView
	/// </summary>
	public class SeasonTabController : MonoBehaviour
	{
		#region field members

		/// <summary>
		/// The view to control
		/// </summary>
		public SeasonTabView View;

		/// <summary>
		/// The season reference ID
		/// </summary>
		public SeasonPresetID UniqueID;

		/// <summary>
		/// The season associated
		/// </summary>
		private ASeason _season;

		#endregion

		#region methods

		/// <summary>
		/// MonoBehaviour -> OnEnable()
		/// </summary>
		private void OnEnable()
		{
			if (View != null)
			{
				var button = View.Button;
				if (button != null)
				{
					button.onClick.AddListener(OnBtnClicked);
				}
			}

			// The season is looked up only once per enable cycle; OnDisable clears it so the next
			// enable fetches it again.
			if (_season == null)
			{
				_season = ACampaignsManager.MainManager.GetSeason(UniqueID.Value);
				
				if (_season != null)
				{
					_season.GlobalChangeSignal.AddListener(OnCampaignDataChange);
				}
			}

			// Runs even when the lookup failed; UpdateState does nothing without a season, and the
			// tab is then hidden below.
			UpdateState();

			if (_season == null && View != null)
			{
				View.gameObject.SetActive(false);
			}
		}

		private void OnDisable()
		{
			if (View != null)
			{
				var button = View.Button;
				if (button != null)
				{
					button.onClick.RemoveListener(OnBtnClicked);
				}
			}

			if (_season != null)
			{
				// Listener removal and clearing must happen together, otherwise the next OnEnable
				// would skip resubscribing.
				_season.GlobalChangeSignal.RemoveListener(OnCampaignDataChange);
				_season = null;
			}
		}

		/// <summary>
		/// Sets if the selected state
		/// </summary>
		/// <param name="selected">True if selected</param>
		public void SetSelected(bool selected)
		{
			if (View != null)
			{
				View.SetSelected(selected);
			}
		}

		/// <summary>
		/// Gets the x position of the View (Note: position in parent space)
		/// </summary>
		/// <returns>The x position in parent space</returns>
		public float GetViewLocalX()
		{
			if (View != null)
			{
				return View.GetLocalX();
			}

			// Returns 0 when no view is assigned, so callers cannot tell it apart from a view at
			// the origin.
			return 0;
		}

		/// <summary>
		/// Called when button has being clicked
		/// </summary>
		private void OnBtnClicked()
		{
			SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
			ACampaignsManager.MainManager.SignalOnSeasonSelected.Dispatch(UniqueID.Value);
		}

		/// <summary>
		/// Called when season data have changed
		/// </summary>
		/// <param name="campaignSetup">Season data</param>
		/// <param name="changeType">Change type</param>
		private void OnCampaignDataChange(ASeason campaignSetup, ChangeType.CampaignGlobalChangeType changeType)
		{
			// Other global change types are ignored; only unlock and completion alter the tab
			// state.
			if(changeType == ChangeType.CampaignGlobalChangeType.CampaignUnlock || changeType == ChangeType.CampaignGlobalChangeType.CampaignCompleted)
			{
				UpdateState();
			}
		}

		/// <summary>
		/// Updates the view state
		/// </summary>
		private void UpdateState()
		{
			if (View != null && _season != null)
			{
				// Completed is checked before unlocked so a finished season never shows as merely
				// unlocked.
				if (_season.IsCompleted)
				{
					View.SetState(SeasonTabView.State.Completed);
				}
				else if (_season.IsUnlocked)
				{
					View.SetState(SeasonTabView.State.Unlocked);
				}
				else
				{
					View.SetState(SeasonTabView.State.Locked);
				}
			}
		}

		#endregion
	}
}
