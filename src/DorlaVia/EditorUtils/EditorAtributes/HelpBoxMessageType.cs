/*
 * Lists help box message severities, from none through info and warning to error.
 */
using UnityEngine;

namespace Assets.Scripts.Core.EditorUtils.EditorAtributes
{
    public enum HelpBoxMessageType
    {
        None,
        Info,
        Warning,
        Error
    }
}
