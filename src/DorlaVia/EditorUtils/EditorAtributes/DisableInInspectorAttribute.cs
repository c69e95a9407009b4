/*
 * Marker attribute with no data; it may be placed on fields, properties, classes or structs.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Core.EditorUtils.EditorAtributes
{
    [AttributeUsage(
        AttributeTargets.Field |
        AttributeTargets.Property |
        AttributeTargets.Class |
        AttributeTargets.Struct
    )]
    public class DisableInInspectorAttribute : PropertyAttribute
    {
    }
}
