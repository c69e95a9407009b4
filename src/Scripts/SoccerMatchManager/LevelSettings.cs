/*
 * Describes how a match is set up. LeagueLevelPreset is an asset created in the editor with
 * default opponent and match values. The serializable LevelSettings base carries the common match
 * rules, and the league and campaign subclasses add opponent cards, levels and scaling.
 */
using System.Collections.Generic;
using Assets.ExternalAssets.DorlaVia.CampaignSystem;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.SoccerSystem;
using Assets.ExternalAssets.DorlaVia.CupSystem;
using Assets.Scripts.Core.Structs;
using Assets.Scripts.Objects.LevelObjects;
using Assets.Scripts.Objects.LeveledCards.Presets;
using Assets.Scripts.Objects.Player;
using Assets.Scripts.Screens.LevelScreen;
using UnityEngine;

namespace Assets.Scripts.SoccerMatchManager
{
    /// <summary>
    /// Assets are created from the editor's create menu. The defaults are MatchTime 45, two
    /// power-ups, one shield, and an opponent at level 1 with quality 100.
    /// </summary>
    [CreateAssetMenu(fileName = "LeagueLevelPreset", menuName = "DorlaVia/League Cup/League Level Preset")]
    public class LeagueLevelPreset : ScriptableObject
    {
        public bool RandomOpponent;

        public int OpponentLevel = 1;
        public int OpponentQuality = 100;
        public float OpponentScale = 1;

        public int MatchTime = 45;
        public int MaxPowerUps = 2;

        public LevelGraphicPreset GraphicPreset;
        public PowerUpPreset PowerUpPreset;

        [Space(5)] [MinMaxIntRange(-100, 100)] public RangedInt OpponentQualityDifference;

        public int BaseShields = 1;
        /// <summary>
        /// Field initializers run for each new instance, so every preset gets its own
        /// AIPreset.Default() value and its own LevelObjects list.
        /// </summary>
        public AIPreset AIPreset = AIPreset.Default();

        [Space(5)] public List<LevelObjectID> LevelObjects = new List<LevelObjectID>();
    }

    /// <summary>
    /// League matches name opponents 2 to 4 with matching levels and also carry a MatchSetup and a
    /// quality difference range.
    /// </summary>
    public class LeagueLevelSetings : LevelSettings
    {
        public float OpponentScale;

        public int Level;

        public CardID Opponent2;
        public CardID Opponent3;
        public CardID Opponent4;
        public int Level2;
        public int Level3;
        public int Level4;

        public BasicMatch MatchSetup;

        public RangedInt OpponentQualityDifference;
    }

    /// <summary>
    /// Campaign matches also carry the match number, star settings, unlocked stars, and the season
    /// and match IDs that ICampaignLevelSettings requires.
    /// </summary>
    public class CampaignLevelSettings : LevelSettings, ICampaignLevelSettings
    {
        public int LevelNumber;

        public MatchStarsPreset MatchStarsPreset;
        public int UnlockedStars;

        public float OpponentScale;

        public CardID Opponent1;
        public CardID Opponent2;
        public CardID Opponent3;
        public CardID Opponent4;
        public int Level1;
        public int Level2;
        public int Level3;
        public int Level4;

        public string SeasonID { get; set; }

        public string MatchID { get; set; }


        /// <summary>
        /// Maps a one-based player index to Level1 through Level4. Any other index, such as 0 or 5,
        /// returns -1 rather than throwing.
        /// </summary>
        public int GetSelectedPlayerLevel(int playerIndex)
        {
            switch (playerIndex)
            {
                case 1:
                    return Level1;
                case 2:
                    return Level2;
                case 3:
                    return Level3;
                case 4:
                    return Level4;
                default:
                    return -1;
            }
        }
    }

    /// <summary>
    /// Both card setups start as new objects. LevelObjects has no initializer and stays null until
    /// it is assigned.
    /// </summary>
    [System.Serializable]
    public class LevelSettings
    {
        public int MatchTime;
        public bool DrawAllowed;
        public int MaxActivePowerUps;

        public LevelCardSetup Card1Setup = new LevelCardSetup();
        public LevelCardSetup Card2Setup = new LevelCardSetup();

        public bool IsTutorial;
        public bool IsTutorial2;

        public LevelGraphicPreset GraphicPreset;
        public PowerUpPreset PowerUpPreset;

        public List<LevelObjectID> LevelObjects;
    }
}
