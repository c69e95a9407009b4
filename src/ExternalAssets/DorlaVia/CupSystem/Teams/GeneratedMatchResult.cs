/*
 * Holds the two scores of one generated match, one per team.
 */
namespace Assets.ExternalAssets.DorlaVia.CupSystem.Teams
{
    public struct GeneratedMatchResult
    {
        public int Score1;
        public int Score2;
    }
}
