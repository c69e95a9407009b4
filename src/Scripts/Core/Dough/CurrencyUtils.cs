namespace Assets.Scripts.Core.Dough
{
    public static class CurrencyUtils
    {
        /// <summary>
        /// The stable text key of a currency for saves and analytics: the enum name, which does
        /// not change when members are appended.
        /// </summary>
        public static string IDToSaveID(CurrencyID id)
        {
            return id.ToString();
        }
    }
}
