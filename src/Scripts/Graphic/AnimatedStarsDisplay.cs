/*
 * Shows a row of stars in two ways. SetContinuousToggledState switches the first N toggle displays
 * on at once, while AnimateFromTo reveals AnimatedObjects one at a time with a delay between them.
 * Star numbers start at 1, and star k maps to AnimatedObjects[k - 1]. OnEnable hides every
 * animated object, so each time the object is enabled the stars start hidden.
 */
using System.Collections;
using Assets.Scripts.Core.Graphic;
using UnityEngine;

namespace Assets.Scripts.Graphic
{
    public class AnimatedStarsDisplay : MonoBehaviour
    {

        #region References

        public ToggleDisplays[] ToggleDisplays;

        public GameObject[] AnimatedObjects;


        #endregion

        #region Properties and variables

        public float AnimationDelay;

        #region Private


        private int _lastAnimatedStar;

        private int _currentAnimatedStar;

        #endregion

        #endregion

        #region Unity event functions

        private void OnEnable()
        {
            this.DisableAnimatedStars();    
        }

        #endregion

        #region Methods

        IEnumerator AnimationCoroutine(float delay)
        {

            // The loop covers the range from current to last, inclusive. For AnimateFromTo(0, 3),
            // from is raised to 1 and indexes 0, 1 and 2 are shown, with a wait after each one,
            // including the last.
            while (this._currentAnimatedStar <= this._lastAnimatedStar)
            {
                var index = _currentAnimatedStar - 1;
                // Ends the coroutine when `to` is larger than the array length, rather than
                // indexing past the end.
                if (index >= this.AnimatedObjects.Length)
                {
                    yield break;
                }

                this.AnimatedObjects[index].SetActive(true);
                _currentAnimatedStar++;


                // The wait uses real time, so the reveal keeps running even when Time.timeScale is
                // zero.
                yield return new WaitForSecondsRealtime(delay);
            }
        }


        void DisableAnimatedStars()
        {
            for (int i = 0; i < this.AnimatedObjects.Length; i++)
            {
                this.AnimatedObjects[i].SetActive(false);
            }
        }

        public virtual void SetContinuousToggledState(int numOfToggledDisplays)
        {

            if (this.ToggleDisplays != null)
            {
                for (int i = 0; i < this.ToggleDisplays.Length; i++)
                {

                    if (this.ToggleDisplays[i] != null)
                        this.ToggleDisplays[i].SetState(i < numOfToggledDisplays);
                }
            }
        }

        public void AnimateFromTo(int from, int to)
        {
            AnimateFromTo(from, to, AnimationDelay);
        }

        public void AnimateFromTo(int from, int to, float delay)
        {
            // The start is raised to at least 1, so the array index computed in the coroutine is
            // never negative.
            _currentAnimatedStar = Mathf.Max(from,1);
            _lastAnimatedStar = to;
            StartCoroutine(AnimationCoroutine(delay));
        }


        
        #endregion
    }
}
