using UnityEngine;

namespace Assets.Scripts.Localization
{
    /// <summary>
    /// Empty component; the stadium tutorial links it in the inspector (TutorialLocalization).
    /// </summary>
    public class StadiumTutorialLocalization : MonoBehaviour
    {
    }
}
