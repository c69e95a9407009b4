/*
 * Method-only attribute holding an optional description and button title; each constructor sets
 * only what it receives, so omitted values stay null.
 */
using System;

namespace Assets.Scripts.Core.EditorUtils.EditorAtributes
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ShowAsButtonAttribute : Attribute
    {
        public string Description;
        public string BtnTitle;

        public ShowAsButtonAttribute()
        {
            
        }

        public ShowAsButtonAttribute(string description)
        {
            Description = description;
        }

        public ShowAsButtonAttribute(string description, string btnTitle)
        {
            Description = description;
            BtnTitle = btnTitle;
        }
    }
}
