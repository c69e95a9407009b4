/*
 * A match tile's display: each setter writes one value onto its referenced UI object and does
 * nothing when that reference is unassigned. A click on Button is passed on as OnClickEvent only
 * while the tile is enabled.
 */
using System;
using Assets.Scripts.Graphic.Player;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Screens.CampaignScreen.Display
{
	/// <summary>
	/// The tile of one match on the campaign map: level number, stars, lock and the latest-match
	/// mark.
	/// </summary>
	public class SeasonMatchView : MonoBehaviour
	{
		public Button Button;
		public Text LevelNumberText;
		public StarsController Stars;
		public GameObject LockedGO;
		public GameObject LatestGO;

		public event Action OnClickEvent;

		/// <summary>
		/// The listener is added here and removed in OnDisable, so a disabled tile passes on no
		/// clicks and each enable adds it only once.
		/// </summary>
		private void OnEnable()
		{
			if (Button != null)
			{
				Button.onClick.AddListener(OnButtonClicked);
			}
		}

		private void OnDisable()
		{
			if (Button != null)
			{
				Button.onClick.RemoveListener(OnButtonClicked);
			}
		}

		public void SetButtonEnabled(bool enabled)
		{
			if (Button != null)
			{
				Button.interactable = enabled;
			}
		}

		public void SetLockedState(bool locked)
		{
			if (LockedGO != null)
			{
				LockedGO.SetActive(locked);
			}
		}

		public void SetStars(int stars)
		{
			if (Stars != null)
			{
				Stars.SetVisibleStars(stars);
			}
		}

		public void SetLatestState(bool latest)
		{
			if (LatestGO != null)
			{
				LatestGO.SetActive(latest);
			}
		}

		public void SetLevelNumber(int levelNumber)
		{
			if (LevelNumberText != null)
			{
				LevelNumberText.text = levelNumber.ToString();
			}
		}

		/// <summary>
		/// With no subscriber the click is dropped.
		/// </summary>
		private void OnButtonClicked()
		{
			if (OnClickEvent != null)
			{
				OnClickEvent();
			}
		}
	}
}
