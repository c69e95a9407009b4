namespace Assets.Scripts.Objects.LeveledCards.Presets
{
    public enum PlayerOriginTag
    {
        /// <summary>
        /// America is 0, so an unset origin reads as America.
        /// </summary>
        America = 0,    //Player who lives in America
        Africa,         //Player who lives in Africa
        Asia,           //Player who lives in Asia
        Europe          //Player who lives in Europe
    }
}
