/*
 * Lets a holder expose its PlayerStats through a read-only property.
 */
namespace Assets.ScriptsNew.Objects.LeveledCards.Stats
{
    public interface IPlayerStatsHolder
    {
        PlayerStats PlayerStats { get; }
    }
}
