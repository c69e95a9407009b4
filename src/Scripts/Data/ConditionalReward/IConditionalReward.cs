/*
 * Reward that adds generated currency and card amounts to two lists passed by ref, with a flag for
 * using its Probability.
 */
using System.Collections.Generic;

using Assets.Scripts.Core.Dough;
using Assets.Scripts.Objects.LeveledCards;

namespace Assets.Scripts.Data.ConditionalReward
{
    public interface IConditionalReward
    {
        float Probability { get; set; }

        void GenerateRewards(ref List<CurrencyAmount> currencyAmounts, ref List<CardAmount> cardAmounts, bool useProbability = true);
    }
}
