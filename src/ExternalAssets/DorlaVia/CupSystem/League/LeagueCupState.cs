namespace Assets.ExternalAssets.DorlaVia.CupSystem.League
{
    /// <summary>
    /// Stage of the league cup, worked out by LeagueCup.UpdateState from its saves. Undefined is
    /// the same state as Uninitialized (no cup created yet), under the name the screen uses.
    /// </summary>
    public enum LeagueCupState
    {
        Uninitialized = 0,
        Undefined = Uninitialized,
        TableStage,
        SpiderStage,
        LeagueEnded
    }
}
