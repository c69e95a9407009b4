/*
 * Marker property attribute with no data or usage restrictions.
 */
using UnityEngine;

namespace Assets.Scripts.Core.EditorUtils.EditorAtributes
{
    public class DisplayScriptableObjectPropertiesAttribute : PropertyAttribute
    {

    }
}
