/*
 * Player roles: attack, defense, midfielder or goalkeeper, with Attack at zero.
 */
namespace Assets.Scripts.Objects.LeveledCards.Presets
{
    public enum PlayerClassTag
    {
        Attack = 0,
        Defense,
        Midfielder,
        GoalKeeper
    }
}
