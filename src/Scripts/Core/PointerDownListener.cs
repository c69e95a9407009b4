using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Core
{
    /// <summary>
    /// Reports a press on its object as soon as the pointer goes down (not on release, as a Button
    /// click would), so touch controls react at once. A disabled listener reports nothing.
    /// </summary>
    public class PointerDownListener : MonoBehaviour, IPointerDownHandler
    {
        public Action OnClickEvent { get; set; }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (enabled && OnClickEvent != null)
            {
                OnClickEvent();
            }
        }
    }
}
