/*
 * Describes one stadium building: its ID, localized name and info, star requirement, upgrade count
 * and sprite ranges per level, and resolves the sprite for a given level.
 */
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Data;
using Assets.Scripts.Utils.Analytics;
using Assets.Scripts.Utils.Firebase;
using Assets.Scripts.Utils.I2Utils;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Screens.StadiumScreen
{
    public class Building : MonoBehaviour
    {
        public enum BuildingState
        {
            NotBuilt,
            Built,
            ReadyToClaim,
            Building,
            Upgrading,
            DisabledToChange
        }
        
        public BuildingID ID;
        public I2TermSelector Name;
        public I2TermSelector Info;
        public int StarsRequired;
        public int NumOfUpgrades;

        public List<BuildingLevel> LevelSprites;

        /// <summary>
        /// Scans LevelSprites in list order and returns the first entry whose inclusive FromLevel
        /// to ToLevel range contains the level, or null when none does; with ranges 1–3 and 4–6,
        /// level 4 gives the second sprite and level 7 gives null, and overlapping ranges resolve
        /// to the earlier entry.
        /// </summary>
        public Sprite GetSpriteCorrespondingToLevel(int level)
        {
            for (int i = 0; i < LevelSprites.Count; i++)
            {
                var LevelSprite = LevelSprites[i];
                if (LevelSprite.FromLevel <= level && LevelSprite.ToLevel >= level)
                {
                    return LevelSprite.AssignedSprite;
                }
            }

            return null;
        }
    }
}
