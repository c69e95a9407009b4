/*
 * A ScriptableObject asset, created from the editor menu, that pairs two string IDs with a
 * three-level conditional reward tree.
 */
using Assets.Scripts.Core.Dough;
using UnityEngine;

namespace Assets.Scripts.Data.ConditionalReward
{
    [CreateAssetMenu(fileName = "MultiReward", menuName = "DorlaVia/Currency/Multi Reward")]
    public class MultiReward : ScriptableObject
    {
        public string ID;
        public string SpecialID;
        public ConditionalRewardLevel3 ConditionalReward;
    }
}
