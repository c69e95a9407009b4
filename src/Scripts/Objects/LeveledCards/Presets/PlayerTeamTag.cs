namespace Assets.Scripts.Objects.LeveledCards.Presets
{
    public enum PlayerTeamTag
    {
        /// <summary>
        /// Same names and values as PlayerClassTag, but a separate type, so converting needs a
        /// cast.
        /// </summary>
        Attack = 0,     //description for WEST goal crowd and enemy chant
        Defense,        //description for EAST goal crowd and enemy chant
        Midfielder,     //description for MIDDLE goal crowd and enemy chant
        GoalKeeper      //description for GOAL KEEPER and enemy chant
    }
}
