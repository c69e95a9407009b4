/*
 * Lists the groups an achievement can belong to, starting from All.
 */
namespace Assets.Scripts.Core.Unlockables.Achievements
{
    public enum AchievementGroup
    {
        All = 0,
        AllLocked,
        GlobalOnDemandGroup1,
        GlobalOnDemandGroup2,
        GlobalOnDemandGroup3,
        GlobalOnDemandGroup4,
        Global_1STimerGroup,
        LevelEachFrameGroup,
        Level15FramesGroup,
        Level60FramesGroup,
        LevelEndGroup,

        /// <summary>
        /// Equals 11, one past LevelEndGroup, so it counts the groups before it.
        /// </summary>
        N_OF_GROUPS
    }
}
