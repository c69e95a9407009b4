/*
 * Property attribute carrying the text given to its constructor; it may only be placed on fields
 * and is inherited.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Core.EditorUtils.EditorAtributes
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true)]
    public class HelpBoxAttribute : PropertyAttribute
    {
        public string Text;

        public HelpBoxAttribute(string text)
        {
            Text = text;
        }
    }
}
