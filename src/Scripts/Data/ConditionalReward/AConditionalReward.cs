/*
 * Defines the reward node used to build reward trees. Each node first passes a percentage
 * probability gate. Its Type then decides the result: add a random currency amount, add a card
 * amount, pick one weighted child (OR), or evaluate every child (AND). Children are reached
 * through the abstract GetRewardsAt and GetNumOfRewards. All results are merged into the lists the
 * caller passes in.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.Rewarding;
using Assets.Scripts.Core.Helpers;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.Objects.LeveledCards.Reward;
using UnityEngine;
using Random = System.Random;

namespace Assets.Scripts.Data.ConditionalReward
{
    [Serializable]
    public enum ConditionalRewardType
    {
        Currency,
        Card,
        AND,
        OR
    }

    [Serializable]
    public abstract class AConditionalReward : IConditionalReward, Core.Dough.Rewarding.IConditionalReward
    {
        /// <summary>
        /// A percentage, where 100 means the node always fires.
        /// </summary>
        [SerializeField] private float _probability = 100f;

        public ConditionalRewardType Type;
        public RandomCurrencyAmount RandomCurrencyAmount;
        public RandomCardAmount RandomCardAmount;

        /// <summary>
        /// A single static generator shared by every node of this type.
        /// </summary>
        private static readonly Random Rng = new Random();

        public float Probability
        {
            get { return _probability; }
            set { _probability = value; }
        }

        public void GenerateRewards(ref List<CurrencyAmount> currencyAmounts, ref List<CardAmount> cardAmounts,
            bool useProbability = true)
        {
            // Probability 25 becomes 0.25. Since NextDouble returns values in [0, 1), the node is
            // skipped about 75% of the time. A value of 100 or more skips the roll, and 0 or less
            // never passes.
            if (useProbability && (Probability < 100) && (Rng.NextDouble() >= (Probability*0.01f)))
            {
                return;
            }

            // Evaluated for every type, though only OR and AND use it.
            int numOfRewards = GetNumOfRewards();

            switch (Type)
            {
                case ConditionalRewardType.Currency:
                    CurrencyID currencyID;
                    long amount;
                    RandomCurrencyAmount.GetCurrencyAmount(out currencyID, out amount);
                    CurrencyAmount.AddCurrencyAmount(ref currencyAmounts, currencyID, amount);
                    break;
                case ConditionalRewardType.Card:
                    CardAmount.AddCardAmount(ref cardAmounts, RandomCardAmount.GenerateCardAmount());
                    break;
                case ConditionalRewardType.OR:
                    // Each child's Probability becomes its weight for MathHelper.RandomWeighted.
                    // The chosen child runs with useProbability false, so its probability acts
                    // only as a weight and not as a second roll.
                    if (numOfRewards > 0)
                    {
                        var probs = new float[numOfRewards];
                        for (var i = 0; i < numOfRewards; ++i)
                        {
                            probs[i] = GetRewardsAt(i).Probability;
                        }

                        int idx = MathHelper.RandomWeighted(probs);
                        GetRewardsAt(idx).GenerateRewards(ref currencyAmounts, ref cardAmounts, false);
                    }
                    break;
                case ConditionalRewardType.AND:
                    // Every child rolls its own probability gate independently.
                    for (var i = 0; i < numOfRewards; ++i)
                    {
                        GetRewardsAt(i).GenerateRewards(ref currencyAmounts, ref cardAmounts);
                    }
                    break;
                default:
                    // Thrown for any Type value outside the four cases.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The currencies only: any cards the tree gives are dropped.
        /// </summary>
        public void GenerateCurrencyAmounts(ref List<CurrencyAmount> currencyAmounts, bool useProbability = true)
        {
            // Card results go into this local throwaway list.
            List<CardAmount> cardAmounts = new List<CardAmount>();
            GenerateRewards(ref currencyAmounts, ref cardAmounts, useProbability);
        }

        /// <summary>
        /// In the subclasses shown, out-of-range indices return null.
        /// </summary>
        internal abstract IConditionalReward GetRewardsAt(int index);

        internal abstract int GetNumOfRewards();
    }
}
