/*
 * Soccer brain base exposing optional per-brain player stats, null unless a subclass sets them.
 */
using Assets.Scripts.Objects.LeveledCards.Stats;

namespace Assets.Scripts.AI.Soccer
{
    public abstract class BaseSoccerBrain : ABrain
    {
        public virtual PlayerStats CustomPlayerStats { get; protected set; }
    }
}
