namespace Assets.Scripts.Objects.LeveledCards.Presets
{
    public enum PlayerRarityTag
    {
        /// <summary>
        /// Common is 0 and the default; Legendary is 3.
        /// </summary>
        Common = 0,         //common player
        Rare,               //rare player
        Epic,               //epic player
        Legendary           //legendary player
    }
}
