/*
 * Relays clicks from a Unity Button to a single Action. The listener is added in OnEnable and
 * removed in OnDisable, so a disabled component dispatches nothing and re-enabling does not stack
 * listeners. Assigning OnClickEvent replaces any earlier handler rather than adding to it.
 */
using System;
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Core.View
{
    public class SingleButtonViewBehaviour : MonoBehaviour
    {
        public Button Button;

        private event Action ClickEvent;
        public Action OnClickEvent
        {
            get
            {
                return ClickEvent;
            }

            set
            {
                ClickEvent = value;
            }
        }

        /// <summary>
        /// Does nothing when no handler is set.
        /// </summary>
        public void DispatchClickEvent()
        {
            if (ClickEvent != null)
            {
                ClickEvent();
            }
        }

        private void OnEnable()
        {
            if (Button != null)
            {
                Button.onClick.AddListener(DispatchClickEvent);
            }            
        }

        private void OnDisable()
        {
            if (Button != null)
            {
                Button.onClick.RemoveListener(DispatchClickEvent);
            }
        }
    }
}
