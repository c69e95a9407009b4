/*
 * Empty component that declares no fields and no behaviour.
 */
using UnityEngine;

namespace Assets.Scripts.Graphic.LeveledCards
{
    public class LabCardSelectorController : MonoBehaviour
    {

    }
}
