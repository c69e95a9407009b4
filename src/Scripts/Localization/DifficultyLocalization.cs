using Assets.Scripts.Utils.I2Utils;
using I2.Loc;
using UnityEngine;

namespace Assets.Scripts.Localization
{
    /// <summary>
    /// Holds the I2 terms of the difficulty names and the label that shows one of them.
    /// </summary>
    public class DifficultyLocalization : MonoBehaviour
    {
        public Localize Localize;
        public I2TermSelector Easy;
        public I2TermSelector Normal;
        public I2TermSelector Hard;
    }
}
