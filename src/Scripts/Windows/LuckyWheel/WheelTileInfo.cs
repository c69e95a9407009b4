/*
 * Serializable wheel tile: the reward kind and its count.
 */
namespace Assets.Scripts.Windows.LuckyWheel
{
    [System.Serializable]
    public struct WheelTileInfo
    {
        public WheelCurrenci reward;
        public int count;
    }
}
