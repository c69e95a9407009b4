namespace Assets.Scripts.Core.Dough.Rewarding
{
    /// <summary>
    /// Holder of the kinds a Reward can contain.
    /// </summary>
    public class RewardType
    {
        public enum ID
        {
            Undefined = 0,
            Currency,
            Card
        }
    }
}
