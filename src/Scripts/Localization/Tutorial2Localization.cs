using Assets.Scripts.Utils.I2Utils;
using UnityEngine;

namespace Assets.Scripts.Localization
{
    /// <summary>
    /// Holds the I2 terms for each prompt of the kick tutorial, assigned in the inspector.
    /// </summary>
    public class Tutorial2Localization : MonoBehaviour
    {
        public I2TermSelector Step1;
        public I2TermSelector Step2;
        public I2TermSelector ShootTheGoal;
    }
}
