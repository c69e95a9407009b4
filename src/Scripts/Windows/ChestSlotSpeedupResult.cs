/*
 * Carries the index of the sped-up chest slot given to the constructor.
 */
namespace Assets.Scripts.Windows
{
    public class ChestSlotSpeedupResult
    {
        public int SpedupIndex = -1;

        public ChestSlotSpeedupResult(int spedupIndex)
        {
            SpedupIndex = spedupIndex;
        }
    }
}
