/*
 * Demo component that marks a read-only string field with DisableInInspector and two empty methods
 * with ShowAsButton, once with defaults and once with a description and button title.
 */
using UnityEngine;

namespace Assets.Scripts.Core.EditorUtils.EditorAtributes
{
    public class DEMOAtributes : MonoBehaviour, IInspectable
    {
        [DisableInInspectorAttribute]
        public string DisabledProperty = "can't touch me";

        #region "Demo buttonAtr methods"
        
        [ShowAsButton]
        void PrintSomethingToDebug()
        {
        }
        #endregion


        [ShowAsButton("Method description","Button Title")]
        void PrintSomethingElseToDebug()
        {
        }

    }
}
