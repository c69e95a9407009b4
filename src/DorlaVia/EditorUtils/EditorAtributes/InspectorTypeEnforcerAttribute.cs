/*
 * Property attribute that stores the Type given to its constructor in EnforcedType.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Core.EditorUtils.EditorAtributes
{
    public class InspectorTypeEnforcerAttribute : PropertyAttribute
    {
        public Type EnforcedType;

        public InspectorTypeEnforcerAttribute(Type enforcedType)
        {
            EnforcedType = enforcedType;
        }
    }
}
