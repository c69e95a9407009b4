/*
 * Identifies cup teams by number, Team01 through Team40.
 */
namespace Assets.ExternalAssets.DorlaVia.CupSystem.Teams
{
    public enum TeamID
    {
        /// <summary>
        /// Undefined is zero, so a default TeamID names no team; the named teams follow as 1
        /// through 40.
        /// </summary>
        Undefined = 0,
        Team01,
        Team02,
        Team03,
        Team04,
        Team05,
        Team06,
        Team07,
        Team08,
        Team09,
        Team10,
        Team11,
        Team12,
        Team13,
        Team14,
        Team15,
        Team16,
        Team17,
        Team18,
        Team19,
        Team20,
        Team21,
        Team22,
        Team23,
        Team24,
        Team25,
        Team26,
        Team27,
        Team28,
        Team29,
        Team30,
        Team31,
        Team32,
        Team33,
        Team34,
        Team35,
        Team36,
        Team37,
        Team38,
        Team39,
        Team40
    }
}
