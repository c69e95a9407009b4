using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Helpers;

namespace Assets.Scripts.Objects.Chests
{
    /// <summary>
    /// The chests a won match may drop, each with a weight. An entry with ChestID Undefined is
    /// the chance of no chest.
    /// </summary>
    [Serializable]
    public class RandomChestDefinition
    {
        public List<ChestProbability> Chests = new List<ChestProbability>();

        /// <summary>
        /// One entry picked with a chance proportional to its Weight; null when no entry has a
        /// weight above zero.
        /// </summary>
        public ChestProbability PickChest()
        {
            float[] weights = new float[Chests.Count];

            for (int i = 0; i < Chests.Count; i++)
            {
                weights[i] = Chests[i].Weight;
            }

            int index = MathHelper.RandomWeighted(weights);

            return index < 0 ? null : Chests[index];
        }
    }
}
