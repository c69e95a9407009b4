namespace Assets.ExternalAssets.DorlaVia.CupSystem
{
    /// <summary>
    /// Result of a cup match from the local player's side; Undefined until the match is played.
    /// </summary>
    public enum MatchResult
    {
        Undefined,
        Victory,
        Tie,
        Defeat
    }
}
