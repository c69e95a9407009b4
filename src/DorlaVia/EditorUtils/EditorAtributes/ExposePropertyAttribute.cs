/*
 * Data-free marker attribute that may only be placed on properties.
 */
using System;

namespace Assets.Scripts.Core.EditorUtils.EditorAtributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ExposePropertyAttribute : Attribute { }
}
