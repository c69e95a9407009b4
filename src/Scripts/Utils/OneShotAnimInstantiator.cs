using UnityEngine;

namespace Assets.Scripts.Utils
{
    /// <summary>
    /// Plays a one-shot effect: each call makes a copy of AnimationPrefab under Parent (or this
    /// object) and destroys it once its animation has played.
    /// </summary>
    public class OneShotAnimInstantiator : MonoBehaviour
    {
        #region Serialized data

        public GameObject AnimationPrefab;
        public Transform Parent;

        #endregion Serialized data

        #region General Methods

        public GameObject CreateOneShotAnim()
        {
            Transform parent = Parent != null ? Parent : transform;
            GameObject anim = Instantiate(AnimationPrefab, parent, false);
            anim.SetActive(true);

            Destroy(anim, GetAnimationLength(anim));

            return anim;
        }

        /// <summary>
        /// The length of the animation the effect plays, in seconds.
        /// </summary>
        public float GetAnimationLength()
        {
            return GetAnimationLength(AnimationPrefab);
        }

        #endregion General Methods

        #region Internal

        private static float GetAnimationLength(GameObject anim)
        {
            Animator animator = anim.GetComponentInChildren<Animator>(true);
            return animator != null ? animator.GetCurrentAnimatorStateInfo(0).length : 0f;
        }

        #endregion Internal
    }
}
