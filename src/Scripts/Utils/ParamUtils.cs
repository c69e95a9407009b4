namespace Assets.Scripts.Utils
{
    /// <summary>
    /// Reads the loosely typed parameters passed to a screen (params object[]).
    /// </summary>
    public static class ParamUtils
    {
        /// <summary>
        /// The first parameter that is a T; default(T) when there is none or the list is null.
        /// </summary>
        public static T GetType<T>(object[] list)
        {
            if (list == null)
            {
                return default(T);
            }

            for (int i = 0; i < list.Length; i++)
            {
                if (list[i] is T)
                {
                    return (T)list[i];
                }
            }

            return default(T);
        }
    }
}
