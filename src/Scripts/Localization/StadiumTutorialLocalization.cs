using UnityEngine;

namespace Assets.Scripts.Localization
{
    /// <summary>
    /// Holds the I2 terms for the stadium tutorial prompts, assigned in the inspector.
    /// </summary>
    public class StadiumTutorialLocalization : MonoBehaviour
    {
    }
}
