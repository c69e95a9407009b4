/*
 * Grants a video-ad reward chosen by briefcase type. The briefcase currency picks one of three
 * multireward ids and an analytics context; any other currency falls back to the inherited
 * DefaultMultirewardID with an Undefined context. The multireward's conditional reward is expanded
 * into currency amounts, and only the first amount is added, saved and shown.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Utils.Analytics;

using Currency = Assets.Scripts.Core.Dough.Currency;

namespace Assets.Scripts.Mobile
{
    public class OpenBriefcaseVideoReward : VideoRewardButton
    {
        public CurrencyID BriefcaseID;
        public string BasicMultirewardID;
        public string RareMultirewardID;
        public string LegendaryMultirewardID;

        protected override void OnRewarded()
        {
            GAWrapper.ActionContext actionContext;
            string multirewardID;

            switch (BriefcaseID)
            {
                case CurrencyID.BrfCsBasic:
                    multirewardID = BasicMultirewardID;
                    actionContext = GAWrapper.ActionContext.BCBasicGift;
                    break;

                case CurrencyID.BrfCsRare:
                    multirewardID = RareMultirewardID;
                    actionContext = GAWrapper.ActionContext.BCRareGift;
                    break;

                case CurrencyID.BrfCsLegendary:
                    multirewardID = LegendaryMultirewardID;
                    actionContext = GAWrapper.ActionContext.BCLegendaryGift;
                    break;

                default:
                    multirewardID = DefaultMultirewardID;
                    actionContext = GAWrapper.ActionContext.Undefined;
                    break;
            }

            var multiReward = Singleton<Currency>.Instance.GetMultiReward(multirewardID);

            var currencyAmounts = new List<CurrencyAmount>();
            // The list starts empty, so a reward that yields no amounts skips the grant block.
            multiReward.ConditionalReward.GenerateCurrencyAmounts(ref currencyAmounts, true);

            if (currencyAmounts.Count > 0)
            {
                Singleton<Currency>.Instance.AddCurrency(currencyAmounts[0]);
                Singleton<Currency>.Instance.Save();
                CurrencyDisplay.SetCurrency(currencyAmounts[0]);
            }
            // The ad view is logged whether or not any currency was granted.
            Singleton<GAWrapper>.Instance.LogVideoAdWatched(actionContext);
        }
    }
}
