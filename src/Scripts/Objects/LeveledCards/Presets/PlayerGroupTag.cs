namespace Assets.Scripts.Objects.LeveledCards.Presets
{
    /// <summary>
    /// Power tag used for maximum values of statistics are set for each card.
    /// </summary>
    public enum PlayerGroupTag
    {
        /// <summary>
        /// Implicit values follow declaration order: Legendary is 4 and Unique is 5, and inserting
        /// a member shifts both.
        /// </summary>
        Weak = 0,       //all statistics are 50% worse then peek and added one-by-one; speed is faster for 50%
        Normal,         //all statistics are 60% worse then peek and added one-by-one; speed is faster for 40%
        Good,           //all statistics are 80% worse then peek and added one-by-one; speed is faster for 20%
        Great,          //all statistics are 90% worse then peek and added one-by-one; speed is faster for 10%
        Legendary,      //all statistics are peek statistics; speed is standard
        Unique          //Sphinx & Doom + starting time points for kids program
    }
}
