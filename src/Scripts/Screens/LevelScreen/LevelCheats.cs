/*
 * An empty MonoBehaviour component with no data or behaviour.
 */
using UnityEngine;

namespace Assets.Scripts.Screens.LevelScreen
{
    public class LevelCheats : MonoBehaviour
    {
    }
}
