/*
 * Identifies currencies and other countable items; Undefined is zero, so an unset CurrencyID names
 * no currency, and later members count up from one.
 */
namespace Assets.Scripts.Core.Dough
{
    public enum CurrencyID
    {
        Undefined = 0,
        Coins,
        Diamonds,
        Shields,
        PlayerBox1,
        PlayerBox2,
        PlayerBox3,
        PlayerBox4,
        PlayerBox5,
        BrfCsBasic,
        BrfCsRare,
        BrfCsLegendary,
        Dumb1,
        Dumb2,
        Dumb3,
        Spring1,
        Spring2,
        Spring3,
        Wing1,
        Wing2,
        Wing3,
        Brick
    }
}
