/*
 * Reward that adds its generated currency amounts to a list passed by ref, with a flag for using
 * its Probability.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Core.Dough.Rewarding
{
    public interface IConditionalReward
    {
        float Probability { get; set; }

        void GenerateCurrencyAmounts(ref List<CurrencyAmount> currencyAmounts, bool useProbability = true);
    }
}
