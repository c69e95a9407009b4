/*
 * Builds reward trees of a fixed depth. ConditionalRewardBase is the leaf: a RandomCurrencyAmount
 * with its own probability gate that yields only currency. ConditionalRewardLevel1, Level2 and
 * Level3 each hold a list of the level below. AConditionalReward reaches that list through
 * GetRewardsAt and GetNumOfRewards. So a Level3 root can nest at most three AConditionalReward
 * levels above the currency leaves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.Rewarding;
using Assets.Scripts.Core.Helpers;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.Objects.LeveledCards.Presets;
using Assets.Scripts.Objects.LeveledCards.Reward;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = System.Random;

namespace Assets.Scripts.Data.ConditionalReward
{
    [Serializable]
    public class ConditionalRewardBase : RandomCurrencyAmount, IConditionalReward
    {
        /// <summary>
        /// The leaf's own percentage chance. Under an OR parent it serves only as a selection
        /// weight.
        /// </summary>
        [SerializeField] private float _probability = 100f;

        private static readonly Random Rng = new Random();

        public float Probability
        {
            get { return _probability; }
            set { _probability = value; }
        }

        public void GenerateRewards(ref List<CurrencyAmount> currencyAmounts, ref List<CardAmount> cardAmounts,
            bool useProbability = true)
        {
            // The same gate as in AConditionalReward: for example, 40 passes when NextDouble is
            // below 0.4.
            if (useProbability && (Probability < 100) && (Rng.NextDouble() >= (Probability*0.01f)))
            {
                return;
            }

            // Uses the inherited RandomCurrencyAmount to draw one currency and amount. cardAmounts
            // is never touched.
            CurrencyID currencyID;
            long amount;
            GetCurrencyAmount(out currencyID, out amount);
            CurrencyAmount.AddCurrencyAmount(ref currencyAmounts, currencyID, amount);
        }
    }

    [Serializable]
    public class ConditionalRewardLevel1 : AConditionalReward
    {
        public List<ConditionalRewardBase> Rewards = new List<ConditionalRewardBase>();

        internal override IConditionalReward GetRewardsAt(int index)
        {
            // The bounds check returns null rather than throwing. The parent's loops only request
            // indices from 0 to count minus one.
            if (Rewards != null && index >= 0 && index < Rewards.Count)
            {
                return Rewards[index];
            }

            return null;
        }

        internal override int GetNumOfRewards()
        {
            // A null list counts as zero children, so OR and AND nodes then add nothing.
            return Rewards != null ? Rewards.Count : 0;
        }
    }

    [Serializable]
    public class ConditionalRewardLevel2 : AConditionalReward
    {
        /// <summary>
        /// Same structure as Level1, one level higher.
        /// </summary>
        public List<ConditionalRewardLevel1> Rewards = new List<ConditionalRewardLevel1>();

        internal override IConditionalReward GetRewardsAt(int index)
        {
            if (Rewards != null && index >= 0 && index < Rewards.Count)
            {
                return Rewards[index];
            }

            return null;
        }

        internal override int GetNumOfRewards()
        {
            return Rewards != null ? Rewards.Count : 0;
        }
    }

    [Serializable]
    public class ConditionalRewardLevel3 : AConditionalReward
    {
        /// <summary>
        /// The top level, used as MultiReward's root.
        /// </summary>
        public List<ConditionalRewardLevel2> Rewards = new List<ConditionalRewardLevel2>();

        internal override IConditionalReward GetRewardsAt(int index)
        {
            if (Rewards != null && index >= 0 && index < Rewards.Count)
            {
                return Rewards[index];
            }

            return null;
        }

        internal override int GetNumOfRewards()
        {
            return Rewards != null ? Rewards.Count : 0;
        }
    }
}
