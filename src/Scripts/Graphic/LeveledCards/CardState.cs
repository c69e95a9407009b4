/*
 * Display states of a card, from active to locked.
 */
namespace Assets.Scripts.Graphic.LeveledCards
{
    public enum CardState
    {
        Active,
        NonActive,
        NonActiveLegendary,
        InTeam,
        Locked
    }
}
