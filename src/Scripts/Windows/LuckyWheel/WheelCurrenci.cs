/*
 * Lucky wheel reward kinds; none is -1, so a default value is coin.
 */
namespace Assets.Scripts.Windows.LuckyWheel
{
    public enum WheelCurrenci
    {
        none = -1,
        coin,
        diamond,
        rarecard,
        commoncard,
        brick,
        sheild,
        spin
    }
}
