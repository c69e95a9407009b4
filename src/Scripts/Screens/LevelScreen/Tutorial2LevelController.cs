/*
 * Runs a two-step in-match tutorial. InitializeTutorial hooks the player's ball-interaction event,
 * and a delayed StartTutorial then shows an info panel and highlights the right and kick buttons.
 * A right-plus-kick interaction and then a left-plus-kick interaction each advance the step. Each
 * advance goes through a coroutine that shows a hint bubble over the left player, waits, resets
 * the ball and highlights the next buttons. The END step points at the kick button and sets
 * isTutorialOver; OnGoal logs the end, fades any bubble and saves that the tutorial was played.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Data;
using Assets.Scripts.Localization;
using Assets.Scripts.Objects.Player;
using Assets.Scripts.SoccerMatchManager;
using Assets.Scripts.Utils.Analytics;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Screens.LevelScreen
{
    public class Tutorial2LevelController : MonoBehaviour
    {
        public enum TutorialStep
        {
            LOB,
            STRONG_KICK,
            END
        }

        public GameObject UIHintBubblePrefab;
        public GameObject SceneHintBubblePrefab;
        public GameObject TutorialInfoPrefab;
        public GameObject ButtonSelectorPrefab;

        public Tutorial2Localization TutorialLocalization;

        /// <summary>
        /// Seconds a scene bubble stays up before the next step begins.
        /// </summary>
        public float DelayBetweenSteps = 4f;

        private MatchManager _matchManager;

        private GameObject _leftPlayer;

        /// <summary>
        /// The single hint bubble currently tracked, scene or UI; DestroyBubble clears this
        /// reference and the matching Localize.
        /// </summary>
        private GameObject _activeBubble;
        private Localize _activeBubbleLocalize;

        /// <summary>
        /// Grows with each CreateSelector call and is not cleared, so DeactivateSelectors hides
        /// every selector created so far.
        /// </summary>
        private List<GameObject> _activeSelectors = new List<GameObject>();

        private Button _buttonKick;
        private Button _buttonLeft;
        private Button _buttonRight;

        private TutorialStep _currentStep;
        private PlayerController _playerController;
        private TutorialInfoController _tutorialInfo;

        /// <summary>
        /// True while CreateSceneBubble runs, so interactions during the bubble delay cannot
        /// advance the step a second time.
        /// </summary>
        private bool _changingState;

        /// <summary>
        /// Stores the manager and left player, subscribes BallKicked to OnBallInteraction and
        /// caches the three touch-control Buttons. StartTutorial runs 3 seconds later through
        /// Invoke by name, so renaming that method breaks the call.
        /// </summary>
        public void InitializeTutorial(GameObject leftPlayer, PlayerController playerController, LevelTouchControls touchControls, MatchManager manager)
        {
            _matchManager = manager;
            _leftPlayer = leftPlayer;

            _playerController = playerController;
            _playerController.OnBallInteraction += BallKicked;

            _buttonKick = touchControls.KickButton.GetComponent<Button>();
            _buttonLeft = touchControls.LeftButton.GetComponent<Button>();
            _buttonRight = touchControls.RightButton.GetComponent<Button>();

            Invoke("StartTutorial", 3f);
        }

        /// <summary>
        /// Logs the tutorial end on every call, then fades out any bubble still showing.
        /// </summary>
        public void OnGoal()
        {
            Singleton<GAWrapper>.Instance.LogTutorialEnd(Singleton<GAWrapper>.Instance.Tutorial2String);
            if (_activeBubble != null)
            {
                var activeAnim = _activeBubble.GetComponent<Animator>();
                // Scene bubbles keep their Animator on the first child, while UI bubbles have it
                // on the root, hence the fallback.
                if (activeAnim == null)
                {
                    activeAnim = _activeBubble.transform.GetChild(0).GetComponent<Animator>();
                }
                DestroyBubble(activeAnim);
            }
            // Marks the tutorial as played and persists it right away.
            GlobalData.CampaignGlobalData.Tutorial2Played = true;
            GlobalData.CampaignGlobalDS.Save();
        }

        /// <summary>
        /// Actual Start of tutorial
        /// </summary>
        private void StartTutorial()
        {
            Singleton<GAWrapper>.Instance.LogTutorialStart(Singleton<GAWrapper>.Instance.Tutorial2String);
            // Parents the info panel under the object named Canvas, then copies the prefab's size
            // and positions onto the instance and resets its scale to 1.
            var infoInstance = Instantiate(TutorialInfoPrefab, GameObject.Find("Canvas").transform);
            _tutorialInfo = infoInstance.GetComponent<TutorialInfoController>();

            RectTransform infoTransform = infoInstance.GetComponent<RectTransform>();
            RectTransform prefabTransform = TutorialInfoPrefab.GetComponent<RectTransform>();

            infoTransform.localScale = new Vector3(1, 1, 1);
            infoTransform.sizeDelta = prefabTransform.sizeDelta;
            infoTransform.localPosition = prefabTransform.localPosition;
            infoTransform.anchoredPosition = prefabTransform.anchoredPosition;

            // LOB is highlighted with the right and kick buttons, matching the RightAction and
            // KickAction check in BallKicked.
            _currentStep = TutorialStep.LOB;
            _tutorialInfo.CurrentStep = _currentStep;
            CreateSelector(_buttonRight);
            CreateSelector(_buttonKick);
        }

        /// <summary>
        /// Runs after a scene bubble's delay: it records the step, tells the info panel and resets
        /// the ball. For STRONG_KICK it toggles the panel and highlights left and kick. For END it
        /// adds a UI bubble on the kick button, sets isTutorialOver and highlights kick alone.
        /// </summary>
        private void ChangeToNextStep(TutorialStep step)
        {
            _currentStep = step;
            _tutorialInfo.SetNextStep(step);
            _matchManager.ResetBallPosition();
            if (step != TutorialStep.END)
            {
                _tutorialInfo.ChangeWindowState();
                CreateSelector(_buttonLeft);
                CreateSelector(_buttonKick);
            }
            else
            {
                CreateUIBubble(_buttonKick);
                _matchManager.isTutorialOver = true;
                CreateSelector(_buttonKick);
            }
        }

        /// <summary>
        /// Ignored during a step change. A step advances only if both matching action flags are
        /// true at the moment of interaction; otherwise nothing happens and the player can try
        /// again. END has no case, so later interactions change nothing.
        /// </summary>
        private void BallKicked(PlayerController playerController)
        {
            if (_changingState)
            {
                return;
            }
            switch (_currentStep)
            {
                case TutorialStep.LOB:
                    if (_playerController.RightAction && _playerController.KickAction)
                    {
                        Singleton<GAWrapper>.Instance.LogTutorialStep(Singleton<GAWrapper>.Instance.Tutorial2String, 1);
                        DeactivateSelectors();
                        // _currentStep is still LOB while this bubble is built, so it shows
                        // Step1's text; the step itself changes only after the delay.
                        StartCoroutine(CreateSceneBubble(TutorialStep.STRONG_KICK));
                        _tutorialInfo.ChangeWindowState();
                    }
                    break;
                case TutorialStep.STRONG_KICK:
                    if (_playerController.LeftAction && _playerController.KickAction)
                    {
                        Singleton<GAWrapper>.Instance.LogTutorialStep(Singleton<GAWrapper>.Instance.Tutorial2String, 2);
                        DeactivateSelectors();
                        StartCoroutine(CreateSceneBubble(TutorialStep.END));
                        _tutorialInfo.ChangeWindowState();
                    }
                    break;
            }
        }

        private IEnumerator CreateSceneBubble(TutorialStep nextStep)
        {
            _changingState = true;
            // Spawns the bubble 1.9 units above the left player and parents it there, so it moves
            // with the player.
            _activeBubble = Instantiate(SceneHintBubblePrefab, new Vector3(_leftPlayer.transform.position.x,
                    _leftPlayer.transform.position.y + 1.9f, _leftPlayer.transform.position.z), Quaternion.identity, _leftPlayer.transform);
            // Expects the prefab's first child to hold the Animator and a child named Text.
            _activeBubbleLocalize = _activeBubble.transform.GetChild(0).Find("Text").GetComponent<Localize>();
            SetBubbleLocalization();

            var bubbleAnim = _activeBubble.transform.GetChild(0).GetComponent<Animator>();
            bubbleAnim.SetBool("Created", true);

            // The flag is cleared only after ChangeToNextStep, so input resumes once the new
            // selectors exist.
            yield return new WaitForSeconds(DelayBetweenSteps);
            DestroyBubble(bubbleAnim);
            ChangeToNextStep(nextStep);
            _changingState = false;
        }

        /// <summary>
        /// LOB maps to Step1 and STRONG_KICK to Step2, and END falls to ShootTheGoal, the text of
        /// the kick-button bubble made once _currentStep becomes END.
        /// </summary>
        private void SetBubbleLocalization()
        {
            string bubbleTerm;
            switch (_currentStep)
            {
                case TutorialStep.LOB:
                    bubbleTerm = TutorialLocalization.Step1.Term;
                    break;
                case TutorialStep.STRONG_KICK:
                    bubbleTerm = TutorialLocalization.Step2.Term;
                    break;
                default:
                    bubbleTerm = TutorialLocalization.ShootTheGoal.Term;
                    break;
            }

            if (_activeBubbleLocalize != null)
            {
                _activeBubbleLocalize.Term = bubbleTerm;
            }
        }

        /// <summary>
        /// Only sets the Destroy trigger and clears the references; this method does not call
        /// Destroy on the GameObject.
        /// </summary>
        private void DestroyBubble(Animator bubbleAnim)
        {
            bubbleAnim.SetTrigger("Destroy");
            _activeBubble = null;
            _activeBubbleLocalize = null;
        }

        /// <summary>
        /// Parents a UI bubble to the button and aligns it with the button's Icon child, raised by
        /// 1.2 icon heights: an icon at y 0 with height 100 puts the bubble at y 120.
        /// </summary>
        private void CreateUIBubble(Button button)
        {
            _activeBubble = Instantiate(UIHintBubblePrefab);
            _activeBubble.transform.SetParent(button.transform);
            _activeBubble.transform.localScale = new Vector3(1, 1, 1);

            _activeBubbleLocalize = _activeBubble.transform.Find("Text").GetComponent<Localize>();
            SetBubbleLocalization();

            RectTransform bubbleTransform = _activeBubble.GetComponent<RectTransform>();
            RectTransform iconTransform = button.transform.Find("Icon").GetComponent<RectTransform>();
            bubbleTransform.anchorMin = iconTransform.anchorMin;
            bubbleTransform.anchorMax = iconTransform.anchorMax;
            bubbleTransform.pivot = iconTransform.pivot;
            bubbleTransform.anchoredPosition = new Vector2(iconTransform.anchoredPosition.x,
                                                                iconTransform.anchoredPosition.y + (iconTransform.sizeDelta.y * 1.2f));
            _activeBubble.GetComponent<Animator>().SetBool("Created", true);
        }

        /// <summary>
        /// Adds a highlight as the button's first child so it draws behind the others, matches the
        /// Icon's anchors, pivot and position, and records it for DeactivateSelectors.
        /// </summary>
        private void CreateSelector(Button button)
        {
            var selector = Instantiate(ButtonSelectorPrefab);
            selector.transform.SetParent(button.transform);
            selector.transform.SetAsFirstSibling();
            selector.transform.localScale = new Vector3(1, 1, 1);

            RectTransform selectorTransform = selector.GetComponent<RectTransform>();
            RectTransform iconTransform = button.transform.Find("Icon").GetComponent<RectTransform>();

            selectorTransform.anchorMin = iconTransform.anchorMin;
            selectorTransform.anchorMax = iconTransform.anchorMax;
            selectorTransform.pivot = iconTransform.pivot;

            selectorTransform.anchoredPosition = new Vector2(iconTransform.anchoredPosition.x, iconTransform.anchoredPosition.y);

            _activeSelectors.Add(selector);
        }

        private void DeactivateSelectors()
        {
            foreach (GameObject selector in _activeSelectors)
            {
                selector.SetActive(false);
            }
        }
    }
}
