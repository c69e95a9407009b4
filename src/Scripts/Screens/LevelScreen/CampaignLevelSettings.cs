/*
 * Extends LevelSettings with campaign and match IDs, a stars preset, an unlocked star count and an
 * opponent scale.
 */
using Assets.Scripts.Data.Campaign;

namespace Assets.Scripts.Screens.LevelScreen
{
    public class CampaignLevelSettings : LevelSettings
    {
        public string CampaignID;
        public string MatchID;
        public MatchStarsPreset MatchStarsPreset;
        public int UnlockedStars;
        public float OpponentScale;
    }
}
