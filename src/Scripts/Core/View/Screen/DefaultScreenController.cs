/*
 * Fallback IScreenController whose lifecycle hooks do nothing except hide and restore the scene.
 * DeactivateScreen takes a snapshot of each root object's activeSelf and disables it, and
 * ActivateScreen puts the snapshot back.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Core.View.Screen
{
    public class DefaultScreenController : ViewEventBehaviour, IScreenController
    {
        private GameObject[] _gObjects;
        private bool[] _activationList;

        public virtual void InitializeScreen()
        {
            
        }

        public virtual void PrepareScreen(params object[] list)
        {
            
        }

        /// <summary>
        /// Works on the scene this object belongs to. For example, roots A (on) and B (off) record
        /// [true, false] and both end off. A second call before ActivateScreen would record every
        /// root as off.
        /// </summary>
        public virtual void DeactivateScreen()
        {
            _gObjects = gameObject.scene.GetRootGameObjects();
            _activationList = new bool[_gObjects.Length];
            for (int i = 0; i < _gObjects.Length; i++)
            {
                _activationList[i] = _gObjects[i].activeSelf;
                _gObjects[i].SetActive(false);
            }
        }

        /// <summary>
        /// Throws unless DeactivateScreen ran first. It then clears the snapshot, so every
        /// activation needs a new deactivation.
        /// </summary>
        public virtual void ActivateScreen()
        {
            if (_gObjects == null || _activationList == null)
            {
                throw new Exception("Screen has to be deactivated before it can be activated!");
            }
            for (int i = 0; i < _gObjects.Length; i++)
            {
                _gObjects[i].SetActive(_activationList[i]);
            }
            _gObjects = null;
            _activationList = null;
        }

        public virtual void OnFocus()
        {
            
        }

        public virtual void OnScreenReady()
        {
            
        }
        
        public virtual void OnScreenClosing()
        {

        }
    }
}
