/*
 * Position display for the league bracket that reads from the league singleton and shows a
 * currency reward only on the player's own team's row. A reward is shown only when it is positive.
 */
using Assets.ExternalAssets.DorlaVia.CupSystem.Spider;
using Assets.ExternalAssets.DorlaVia.CupSystem.Spider.Display;
using Assets.ExternalAssets.DorlaVia.CupSystem.Teams;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.ExternalAssets.DorlaVia.CupSystem.League.Display
{
    public class LeagueSpiderPositionDisplay : SpiderPositionDisplay
    {
        protected override SpiderSO GetSpiderSO()
        {
            if (Singleton<LeagueCup>.Instance == null)
            {
                return null;
            }

            return Singleton<LeagueCup>.Instance.SpiderSO;
        }

        /// <summary>
        /// Hides the reward unless this row's final team is the player's team and the league
        /// returns a positive reward for the position; for example, a null or zero reward hides it
        /// even on the player's row.
        /// </summary>
        protected override void UpdateReward(int position, string finalTeamID)
        {
            if (RewardGO != null)
            {
                if (RewardCurrencyDisplay != null && GetSpiderSO().PlayerTeam == finalTeamID)
                {
                    CurrencyAmount reward = Singleton<LeagueCup>.Instance.GetEndPositionReward(position);
                    if (reward == null || reward.Value <= 0)
                    {
                        RewardGO.SetActive(false);
                    }
                    else
                    {
                        RewardGO.SetActive(true);
                        RewardCurrencyDisplay.SetCurrency(reward);
                    }
                }
                else
                {
                    RewardGO.SetActive(false);
                }
            }
        }
    }
}
