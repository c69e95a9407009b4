/*
 * Kinds of card change; All is zero and NumOfCards ends the list at 10.
 */
namespace Assets.Scripts.Data.Cards
{
    public enum CardChangeType
    {
        All = 0,
        Lock,
        Own,
        Level,
        Strength,
        Jump,
        Speed,
        Quality,
        Discount,
        NewCard,
        NumOfCards
    }
}
