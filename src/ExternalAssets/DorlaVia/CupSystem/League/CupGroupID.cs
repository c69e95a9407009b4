namespace Assets.ExternalAssets.DorlaVia.CupSystem.League
{
    /// <summary>
    /// The cup groups. Each value is its position in CupGroupExtensions' string table, so
    /// Undefined stays 0 and the groups follow in order.
    /// </summary>
    public enum CupGroupID
    {
        Undefined = 0,
        GroupA,
        GroupB,
        GroupC,
        GroupD,
        GroupE,
        GroupF,
        GroupG,
        GroupH
    }
}
