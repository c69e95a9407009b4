using System;

namespace Assets.ExternalAssets.DorlaVia.CupSystem.Teams
{
    public static class TeamIDExtensions
    {
        /// <summary>
        /// Array position must equal the TeamID enum value; slot 0 is the undefined entry, so
        /// reordering breaks the mapping both ways (saves hold these strings).
        /// </summary>
        private static readonly string[] TeamStringIDs = new string[]
        {
            "UNDEF",

            "Team01", "Team02", "Team03", "Team04", "Team05", "Team06", "Team07", "Team08",
            "Team09", "Team10", "Team11", "Team12", "Team13", "Team14", "Team15", "Team16",
            "Team17", "Team18", "Team19", "Team20", "Team21", "Team22", "Team23", "Team24",
            "Team25", "Team26", "Team27", "Team28", "Team29", "Team30", "Team31", "Team32",
            "Team33", "Team34", "Team35", "Team36", "Team37", "Team38", "Team39", "Team40",
        };

        public static string ToStringID(this TeamID teamID)
        {
            int index = (int)teamID;
            // Enum values outside the table map to "UNDEF".
            if (index < 0 || index >= TeamStringIDs.Length)
            {
                index = 0;
            }

            return TeamStringIDs[index];
        }

        public static TeamID ToCupTeamID(this string teamStringID)
        {
            // Lookup is exact and case-sensitive; unknown strings (null included) give Undefined.
            int index = Array.IndexOf(TeamStringIDs, teamStringID);
            if (index < 0)
            {
                return TeamID.Undefined;
            }
            return (TeamID)index;
        }
    }
}
