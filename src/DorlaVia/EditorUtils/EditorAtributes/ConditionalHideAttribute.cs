using System;
using UnityEngine;

namespace Assets.Scripts.Core.EditorUtils.EditorAtributes
{
    /// <summary>
    /// Marker for the inspector: the field is drawn only while the named bool field is set.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ConditionalHideAttribute : PropertyAttribute
    {
        public string ConditionalSourceField;

        public ConditionalHideAttribute(string conditionalSourceField)
        {
            ConditionalSourceField = conditionalSourceField;
        }
    }
}
