/*
 * Drives a single popup that announces match moments (victory, defeat, draw, get ready, overtime
 * and the goal score) by toggling its GameObject and Animator. Every Animate method follows the
 * same order: it deactivates the object if it is active, stores the completion callback, disables
 * the Animator, reactivates the object, calls SetDisplay and finally re-enables the Animator.
 * SetDisplay chooses between the base-text and goal-text objects and sets the animator flag. For
 * base text it also sets the localized term and its color. OnAnimationComplete hides the popup and
 * then invokes whatever callback the last Animate call stored.
 */
using Assets.Scripts.Utils.I2Utils;
using I2.Loc;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Screens.LevelScreen
{
    public class LevelPopupController : MonoBehaviour
    {

        public Animator Animator;

        /// <summary>
        /// Name of the bool parameter that SetDisplay sets on the Animator: true for the text
        /// announcements and false for the score display.
        /// </summary>
        public string AnimateBaseTextParam = "isBase";

        public enum DisplayType
        {
            Victory,
            Defeat,
            Draw,
            GetReady,
            Goals,
            Overtime
        }

        [Header("Objects")]
        public GameObject BaseTextObject;
        public GameObject GoalTextObject;

        [Header("Text")]
        public Text BaseText;
        public Text Player1ScoreText;
        public Text Player2ScoreText;

        [Header("Terms")]
        public Localize Localize;
        public I2ColoredTermSelector VictoryTerm;
        public I2ColoredTermSelector DefeatTerm;
        public I2ColoredTermSelector DrawTerm;
        public I2ColoredTermSelector GetReadyTerm;
        public I2ColoredTermSelector OvertimeTerm;

        /// <summary>
        /// Callback from the most recent Animate call; each call overwrites it, so a callback still
        /// pending from an earlier call is dropped.
        /// </summary>
        private Action _onCompleteCallback;

        /// <summary>
        /// The popup is hidden before the callback runs, so a callback that starts another Animate
        /// call finds the object inactive and can show it again; hiding afterwards would hide the
        /// popup the callback had just started.
        /// </summary>
        public void OnAnimationComplete()
        {
            gameObject.SetActive(false);
            if (_onCompleteCallback != null)
            {
                _onCompleteCallback();
            }
        }

        public void AnimateVictory(Action onCompleteCallback)
        {
            // Deactivating first makes the SetActive(true) below a real inactive-to-active change,
            // so the popup starts over even when it is already on screen.
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }

            _onCompleteCallback = onCompleteCallback;
            // The Animator stays off while the object is reactivated and the display is set, and
            // is turned on last, so it starts with the right text objects and parameter in place.
            Animator.enabled = false;
            gameObject.SetActive(true);

            SetDisplay(DisplayType.Victory);

            Animator.enabled = true;
        }

        public void AnimateDefeat(Action onCompleteCallback)
        {
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }

            _onCompleteCallback = onCompleteCallback;
            Animator.enabled = false;
            gameObject.SetActive(true);

            SetDisplay(DisplayType.Defeat);

            Animator.enabled = true;
        }

        public void AnimateOvertime()
        {
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }

            // Overtime takes no callback; clearing the field keeps a callback from an earlier call
            // from firing when this animation completes.
            _onCompleteCallback = null;
            Animator.enabled = false;
            gameObject.SetActive(true);

            SetDisplay(DisplayType.Overtime);

            Animator.enabled = true;
        }

        public void AnimateDraw(Action onCompleteCallback)
        {
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }

            _onCompleteCallback = onCompleteCallback;
            Animator.enabled = false;
            gameObject.SetActive(true);

            SetDisplay(DisplayType.Draw);

            Animator.enabled = true;
        }

        public void AnimateGetReady(Action onCompleteCallback)
        {
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }

            _onCompleteCallback = onCompleteCallback;
            Animator.enabled = false;
            gameObject.SetActive(true);

            SetDisplay(DisplayType.GetReady);

            Animator.enabled = true;
        }

        public void AnimateGoalText(int player1Score, int player2Score, Action onCompleteCallback)
        {
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }

            _onCompleteCallback = onCompleteCallback;

            // Score texts are filled before the object is shown, so the goal popup appears with
            // the new numbers; either text may be unassigned.
            if (Player1ScoreText != null)
            {
                Player1ScoreText.text = player1Score.ToString();
            }

            if (Player2ScoreText != null)
            {
                Player2ScoreText.text = player2Score.ToString();
            }

            Animator.enabled = false;
            gameObject.SetActive(true);

            SetDisplay(DisplayType.Goals);

            Animator.enabled = true;
        }

        /// <summary>
        /// Goals shows the goal-text object and sets the flag false; every other type shows the
        /// base text and sets the flag true. For example, Draw activates BaseTextObject, hides
        /// GoalTextObject, sets the flag true, then sets Localize.Term to DrawTerm.Term and colors
        /// BaseText with DrawTerm.Color.
        /// </summary>
        private void SetDisplay(DisplayType display)
        {
            if (display == DisplayType.Goals)
            {
                if (BaseTextObject != null)
                {
                    BaseTextObject.SetActive(false);
                }
                if (GoalTextObject != null)
                {
                    GoalTextObject.SetActive(true);
                }
                if (Animator != null)
                {
                    Animator.SetBool(AnimateBaseTextParam, false);
                }
            }
            else
            {
                if (BaseTextObject != null)
                {
                    BaseTextObject.SetActive(true);
                }
                if (GoalTextObject != null)
                {
                    GoalTextObject.SetActive(false);
                }
                if (Animator != null)
                {
                    Animator.SetBool(AnimateBaseTextParam, true);
                }

                if (BaseText != null)
                {
                    // Goals never reaches this switch because it took the first branch, so the
                    // five cases cover every other type and default matches none of the current
                    // values.
                    switch (display)
                    {
                        case DisplayType.Victory:
                            Localize.Term = VictoryTerm.Term;
                            BaseText.color = VictoryTerm.Color;
                            break;
                        case DisplayType.Defeat:
                            Localize.Term = DefeatTerm.Term;
                            BaseText.color = DefeatTerm.Color;
                            break;
                        case DisplayType.Draw:
                            Localize.Term = DrawTerm.Term;
                            BaseText.color = DrawTerm.Color;
                            break;
                        case DisplayType.GetReady:
                            Localize.Term = GetReadyTerm.Term;
                            BaseText.color = GetReadyTerm.Color;
                            break;
                        case DisplayType.Overtime:
                            Localize.Term = OvertimeTerm.Term;
                            BaseText.color = OvertimeTerm.Color;
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    }
}
