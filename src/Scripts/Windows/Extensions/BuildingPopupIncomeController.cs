/*
 * Fills a fixed list of reward displays for a building popup, one slot per SetReward call in list
 * order. OnEnable first resets the slot counter and hides every display. Calls beyond the list's
 * length are ignored.
 */
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.View;
using System.Collections.Generic;
using UnityEngine;


namespace Assets.Scripts.Windows.Extensions
{
    public class BuildingPopupIncomeController : MonoBehaviour
    {
        public List<CurrencyAdditionDisplay> RewardsList;

        private int _actualIndex;

        private void OnEnable()
        {
            _actualIndex = 0;

            foreach (CurrencyAdditionDisplay currencyAdditionDisplay in RewardsList)
            {
                currencyAdditionDisplay.AdditionText.gameObject.SetActive(false);
                currencyAdditionDisplay.gameObject.SetActive(false);
            }
        }

        public void SetReward(CurrencyAmount currentReward, CurrencyAmount nextLevelReward)
        {
            if (_actualIndex < RewardsList.Count)
            {
                if (currentReward == null)
                {
                    // No current reward: only the next level's reward is shown, with no addition.
                    SetReward(nextLevelReward);
                }
                else
                {
                    SetReward(currentReward);
                    // Shows the gain to the next level, cast to int; a current value of 100 and a
                    // next value of 150 give an addition of 50.
                    RewardsList[_actualIndex].SetCurrencyAddition((int)(nextLevelReward.Value - currentReward.Value));
                }

                RewardsList[_actualIndex].gameObject.SetActive(true);
                _actualIndex++;
            }
        }


        private void SetReward(CurrencyAmount reward)
        {
            // Reset first because slots are reused between openings; only the listed item-like
            // currencies get text additions with an x suffix.
            RewardsList[_actualIndex].UseTextAdditions = false;

            if (reward.ID == CurrencyID.Dumb1 || reward.ID == CurrencyID.Shields || reward.ID == CurrencyID.Spring1 || 
                reward.ID == CurrencyID.Wing1 || reward.ID == CurrencyID.Brick)
            {
                RewardsList[_actualIndex].UseTextAdditions = true;
                RewardsList[_actualIndex].Sufix = "x";
            }

            RewardsList[_actualIndex].SetCurrency(reward);
        }
    }
}
