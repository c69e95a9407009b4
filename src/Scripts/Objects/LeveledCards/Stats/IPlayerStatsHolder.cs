/*
 * Anything exposing a read-only PlayerStats value.
 */
using Assets.Scripts.Objects.LeveledCards.Presets;
using UnityEngine;

namespace Assets.Scripts.Objects.LeveledCards.Stats
{
    public interface IPlayerStatsHolder
    {
        PlayerStats PlayerStats { get; }
    }
}
