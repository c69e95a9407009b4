/*
 * Serializable reward node kinds: currency, card, or OR and AND nodes.
 */
using System;

namespace Assets.Scripts.Data.ConditionalReward
{
    [Serializable]
    public enum ConditionalRewardType
    {
        Currency = 0,
        Card,
        OR,
        AND
    }
}
