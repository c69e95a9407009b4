using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Graphic.Rewards
{
	/// <summary>
	/// A reward button that unlocks with stars (the season briefcase): its icon, the stars it
	/// needs against the stars reached, and whether it can be claimed now.
	/// </summary>
	public class UnlockableRewardView : MonoBehaviour
	{
		public Button Button;
		public Image Icon;
		public Text StarsText;
		public GameObject ClaimableGO;

		public event Action OnClickEvent;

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

		public void SetIcon(Sprite icon)
		{
			if (Icon != null)
			{
				Icon.sprite = icon;
			}
		}

		/// <summary>
		/// Shows "have/need", e.g. "4/6".
		/// </summary>
		public void SetUnlockState(int starsNeeded, int starsHave)
		{
			if (StarsText != null)
			{
				StarsText.text = Mathf.Min(starsHave, starsNeeded) + "/" + starsNeeded;
			}
		}

		public void SetClaimable(bool claimable)
		{
			if (ClaimableGO != null)
			{
				ClaimableGO.SetActive(claimable);
			}
		}

		private void OnButtonClicked()
		{
			if (OnClickEvent != null)
			{
				OnClickEvent();
			}
		}
	}
}
