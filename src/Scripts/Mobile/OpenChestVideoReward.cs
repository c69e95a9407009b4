/*
 * Rewarded-video button that grants a gift for one configured chest type. It is gated on a minimum
 * number of played matches before the VideoRewardButton base may activate. When rewarded, it picks
 * the MultiReward configured for ChestID. It generates that reward's items, grants and saves only
 * the first currency amount, refreshes the currency display and logs the watch under a
 * chest-specific analytics context.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Data;
using Assets.Scripts.Data.ConditionalReward;
using Assets.Scripts.Objects.Chests;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.Utils.Analytics;

namespace Assets.Scripts.Mobile
{
	public class OpenChestVideoReward : VideoRewardButton
	{
	    /// <summary>
	    /// Selects which of the four MultiReward fields and analytics contexts OnRewarded uses;
	    /// Undefined or any other value throws.
	    /// </summary>
	    public ChestID ChestID;
	    public int NumOfMatchesRequired;

        public MultiReward WoodenMultirewardID;
        public MultiReward SilverMultirewardID;
        public MultiReward GoldMultirewardID;
        public MultiReward DiamondMultirewardID;

        public override bool CanBeActivated()
	    {
	        if (GlobalData.StatsData.MatchesPlayed < NumOfMatchesRequired)
	        {
	            return false;
	        }

	        return base.CanBeActivated();
	    }

	    public override void ActivateIfReady(bool reset)
	    {
	        if (GlobalData.StatsData.MatchesPlayed < NumOfMatchesRequired)
	        {
	            return;
	        }

	        base.ActivateIfReady(reset);
	    }

	    /// <summary>
	    /// Does not call base.OnRewarded; granting and logging are done entirely here.
	    /// </summary>
	    protected override void OnRewarded()
	    {
	        GAWrapper.ActionContext actionContext;
	        switch (ChestID)
	        {
	            case ChestID.Wooden:
	                // Overwrites the inherited MultiReward on each reward, so it always reflects
	                // the last chest type used.
	                MultiReward = WoodenMultirewardID;
                    actionContext = GAWrapper.ActionContext.ChestWoodenGift;
	                break;
                case ChestID.Silver:
	                MultiReward = SilverMultirewardID;
                    actionContext = GAWrapper.ActionContext.ChestSilverGift;
	                break;
                case ChestID.Gold:
	                MultiReward = GoldMultirewardID;
                    actionContext = GAWrapper.ActionContext.ChestGoldGift;
	                break;
                case ChestID.Diamond:
	                MultiReward = DiamondMultirewardID;
                    actionContext = GAWrapper.ActionContext.ChestDiamondGift;
	                break;
                case ChestID.Undefined:
	                throw new ArgumentOutOfRangeException();
	            default:
	                throw new ArgumentOutOfRangeException();
	        }

	        // A chest whose MultiReward field is unassigned grants nothing but is still logged.
	        if (MultiReward != null)
	        {
	            List<CurrencyAmount> coins = new List<CurrencyAmount>();
	            List<CardAmount> cards = new List<CardAmount>();

                // Generated card amounts are collected but not granted here. Only the first
                // currency entry is used below, so any further currency entries are dropped.
                MultiReward.ConditionalReward.GenerateRewards(ref coins, ref cards, true);

                if (coins.Count > 0)
                {
					Currency.Instance.AddCurrency(coins[0]);
					// Saves right after adding, so the grant persists even if the app closes
					// before another save.
					Currency.Instance.Save();
					CurrencyDisplay.SetCurrency(coins[0]);
                }
	        }

            // Logged whether or not any currency was granted.
            Singleton<GAWrapper>.Instance.LogVideoAdWatched(actionContext);
	    }
	}
}
