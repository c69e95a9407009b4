using System.IO;
using System.Linq;
using Assets.Scripts.Data.Hints;
using Xunit;

// The engine stand-in is one process-wide world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Saves
    {
        /// <summary>A new empty save folder.</summary>
        public static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Marks every tutorial of the save in dir as played: a player past the first-run tutorials,
        /// whose screens open without a tutorial over them.
        /// </summary>
        public static void TutorialsPlayed(string dir)
        {
            var played = typeof(HintsSO).GetFields().Where(f => f.FieldType == typeof(bool) && f.Name.EndsWith("Played"));
            File.WriteAllText(Path.Combine(dir, "_hints.json"), "{" + string.Join(",", played.Select(f => "\"" + f.Name + "\":true")) + "}");
        }
    }
}
