/*
 * Keeps a tutorial hint window in step with the tutorial: SetNextStep records each step and, on
 * the strong-kick step, mirrors the arrow and swaps in the assigned hint sprite, while
 * ChangeWindowState fires the animator's state trigger.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Screens.LevelScreen
{
    public class TutorialInfoController : MonoBehaviour
    {
        public Image Arrow;
        public Image HintImage;
        public Sprite HintImageTexture;

        public Tutorial2LevelController.TutorialStep CurrentStep { private get; set; }

        private Animator _animator;

        // Use this for initialization
        void Awake()
        {
            // ChangeWindowState relies on this Animator, which must be on the same object.
            _animator = GetComponent<Animator>();
        }

        public void SetNextStep(Tutorial2LevelController.TutorialStep step)
        {
            CurrentStep = step;
            // Other steps only record the step and leave the visuals unchanged.
            if (CurrentStep == Tutorial2LevelController.TutorialStep.STRONG_KICK)
            {
                ChangeTextures();
            }
        }

        public void ChangeWindowState()
        {
            _animator.SetTrigger("changeState");
        }

        private void ChangeTextures()
        {
            //reverse arrow
            Arrow.transform.localScale = new Vector3(-1, 1, 1);
            HintImage.sprite = HintImageTexture;
        }
    }
}
