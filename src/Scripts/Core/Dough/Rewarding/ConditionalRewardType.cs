/*
 * Serializable reward node kinds: a plain reward, or OR and AND nodes.
 */
using System;

namespace Assets.Scripts.Core.Dough.Rewarding
{
    [Serializable]
    public enum ConditionalRewardType
    {
        Reward = 0,
        OR,
        AND
    }
}
