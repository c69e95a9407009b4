/*
 * Holds a float weight together with a chest's primary and secondary IDs, marked serializable so
 * Unity can store it as data.
 */
using System;

namespace Assets.Scripts.Objects.Chests
{
    [Serializable]
    public class ChestProbability
    {
        public float Weight;
        public ChestID ChestID;
        public ChestSecondaryID ChestSecondaryID;
    }
}
