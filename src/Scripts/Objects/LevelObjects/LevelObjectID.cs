/*
 * Identifies level objects such as constructions, environment effects and swinging or spinning
 * pieces; None is zero, so a default means no object.
 */
namespace Assets.Scripts.Objects.LevelObjects
{
    public enum LevelObjectID
    {
        None,
        /// <summary>
        /// Values count up from None in order, so inserting a member shifts every later value.
        /// </summary>
        TireConstruction,
        LogConstruction,
        Traverse,
        FlowerPots,
        Trees,
        Crates,
        SteelConstruction1,
        SteelConstruction2,
        IceConstruction,
        LavaEnvironment,
        CloudEnvironment,
        DustEnvironment,
        DustEnvironment2,
        ForestEnvironment,
        ForestRedEnvironment,
        BeesEnvironment,
        RainEnvironment,
        SnowEnvironment,
        FireSparksEnvironment,
        IceCubeHammerSwing,
        WoodHammerSwing,
        TraverseHammerSwing,
        TraverseKoso,
        LogsOnRopes,
        WoodenConcaveConstruction,
        WoodenRoofSwingLogs,
        SwingLog,
        WoodenCorners,
        SteelCorners,
        SpinnerMiddle,
        SpinnersTwo
    }
}
