/*
 * Exposes four I2TermSelector fields, set in the inspector, named for left, right, jump and kick.
 */
using Assets.Scripts.Utils.I2Utils;
using UnityEngine;

namespace Assets.Scripts.Localization
{
    public class TutorialLocalization: MonoBehaviour
    {
        public I2TermSelector GoLeft;
        public I2TermSelector GoRight;
        public I2TermSelector Jump;
        public I2TermSelector Kick;
    }
}
