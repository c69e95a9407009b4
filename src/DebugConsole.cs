/*
 * Defines an empty Unity component; its explicit constructor does nothing.
 */
using UnityEngine;

class DebugConsole : MonoBehaviour
{
    public DebugConsole()
    {

    }
}
