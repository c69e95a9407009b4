/*
 * Gives the AAchievementsManager base the GameAchievements array assigned in the inspector. The
 * array is null unless it is set.
 */
using Assets.Scripts.Core.Unlockables.Achievements;

namespace Assets.Scripts.Data.Achievements
{
    public class PSZAchievementsManager : AAchievementsManager
    {
		public AchievementBase[] GameAchievements = null;

		protected override AchievementBase[] InitAchievements()
		{
			return GameAchievements;
		}
	}
}
