using System.Text;

namespace Assets.Scripts.Utils
{
    /// <summary>
    /// Builds the version text reported with analytics.
    /// </summary>
    public static class Version
    {
        /// <summary>
        /// The parts joined with dots, an empty part left out: GetString(3, "", "003") gives
        /// "3.003" and GetString(1, "2", "5") gives "1.2.5".
        /// </summary>
        public static string GetString(int major, string minor, string build)
        {
            StringBuilder version = new StringBuilder();
            version.Append(major);

            if (!string.IsNullOrEmpty(minor))
            {
                version.Append('.').Append(minor);
            }

            if (!string.IsNullOrEmpty(build))
            {
                version.Append('.').Append(build);
            }

            return version.ToString();
        }
    }
}
