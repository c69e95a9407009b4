namespace Assets.Scripts.Objects.Chests
{
    /// <summary>
    /// A chest's two IDs together, as passed to the claim window.
    /// </summary>
    public struct ChestFullID
    {
        public ChestID ChestID;
        public ChestSecondaryID SecondaryID;

        public ChestFullID(ChestID chestID, ChestSecondaryID secondaryID)
        {
            ChestID = chestID;
            SecondaryID = secondaryID;
        }

        /// <summary>
        /// No chest: both IDs Undefined.
        /// </summary>
        public static ChestFullID Default()
        {
            return new ChestFullID(ChestID.Undefined, ChestSecondaryID.Undefined);
        }
    }
}
