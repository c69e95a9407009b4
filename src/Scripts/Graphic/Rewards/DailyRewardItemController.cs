using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.View;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Graphic.Rewards
{
	/// <summary>
	/// One day tile of the daily reward calendar: the day number, the reward, and which of the
	/// three marks (claimed, claimable today, still to come) is shown.
	/// </summary>
	public class DailyRewardItemController : MonoBehaviour
	{
		public enum State
		{
			Claimed,
			Claimable,
			Disabled
		}

		public Text DayText;
		public CurrencyDisplay RewardDisplay;
		public GameObject ClaimedGO;
		public GameObject ClaimableGO;
		public GameObject DisabledGO;

		public void SetupReward(State state, CurrencyAmount reward, int dayNumber)
		{
			if (DayText != null)
			{
				DayText.text = dayNumber.ToString();
			}

			if (RewardDisplay != null)
			{
				RewardDisplay.SetCurrency(reward);
			}

			if (ClaimedGO != null)
			{
				ClaimedGO.SetActive(state == State.Claimed);
			}

			if (ClaimableGO != null)
			{
				ClaimableGO.SetActive(state == State.Claimable);
			}

			if (DisabledGO != null)
			{
				DisabledGO.SetActive(state == State.Disabled);
			}
		}
	}
}
