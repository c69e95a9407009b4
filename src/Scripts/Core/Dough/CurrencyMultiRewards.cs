using System.Collections.Generic;
using Assets.Scripts.Data.ConditionalReward;

namespace Assets.Scripts.Core.Dough
{
    /// <summary>
    /// The reward trees the wallet hands out by id (the briefcase video rewards).
    /// </summary>
    public partial class Currency
    {
        public List<MultiReward> MultiRewards = new List<MultiReward>();

        /// <summary>
        /// Null when no reward of the wallet has that id.
        /// </summary>
        public MultiReward GetMultiReward(string id)
        {
            return MultiRewards.Find(x => x != null && x.ID == id);
        }
    }
}
