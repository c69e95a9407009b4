/*
 * Serializable AI tuning values: a dynamic modifier range, an optional defensive mode with a
 * difference threshold, and a level.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Objects.Player
{
    [Serializable]
    public struct AIPreset
    {
        public float MinDynamicMod;
        public float MaxDynamicMod;
        public bool DefensiveWhenWinning;
        public int DefensiveDifference;
        public int Level;
		public AIPreset(float minDynamicMod, float maxDynamicMod, bool defensiveWhenWinning,int defensiveDifference, int level)
		{
			MinDynamicMod = minDynamicMod;
			MaxDynamicMod = maxDynamicMod;
			DefensiveWhenWinning = defensiveWhenWinning;
			DefensiveDifference = defensiveDifference;
            Level = level;
		}

		/// <summary>
		/// Gives range 1 to 1.25, defensive when winning with a difference of 1, and level 0.
		/// </summary>
		public static AIPreset Default()
		{
			return new AIPreset( 1f, 1.25f, true,1, 0);
		}
	}
}
