/*
 * Sets up a two-button confirmation dialog from a ConfirmationWndSetup passed as context. The
 * setup supplies the icon, localized title and main text with optional colors, and which side the
 * Yes button is on. A plain string context instead shows raw main text with localization turned
 * off. Awake caches the Text, Image and Outline components next to the Localize components, and
 * both PrepareToOpenWindow and SetupButtons write through those caches. A click is mapped back to
 * yes or no using the stored setup, and the window closes with true for yes and false for no.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using UnityEngine.Events;
using Assets.Scripts.Windows.Extensions;
using Assets.Scripts.Core;
using Assets.Scripts.Data;
using Assets.Scripts.Utils.I2Utils;

namespace Assets.Scripts.Windows
{
    public class ConfirmationWindowController : PuppetBaseWindowController
    {
        [UnityEngine.Space(10)]
        public Localize TitleLocalize;

        public Image IconImage;

        public Localize MainTextLocalize;

        [UnityEngine.Header("Buttons")]
        public Button LeftButton;
        public Localize LeftLocalize;

        [UnityEngine.Space(5)]
        public Button RightButton;
        public Localize RightLocalize;

        /// <summary>
        /// Cached in Awake; each stays null when its Localize is unassigned or lacks that
        /// component, so every use is null-checked.
        /// </summary>
        private Text _titleText;
        private Outline _titleTextOutline;

        private Text _mainText;
        private Outline _mainTextOutline;

        private Text _leftText;
        private Image _leftBkg;
        private Outline _leftTextOutline;
        private Text _rightText;
        private Image _rightBkg;
        private Outline _rightTextOutline;

        /// <summary>
        /// Kept after preparation so the click handlers know which side is Yes.
        /// </summary>
        [SerializeField]
        private ConfirmationWndSetup _currentSetup;

        #region Overrides of BaseWindowController
        protected internal override void InitializeWindow()
        {
        }

        protected internal override void PrepareToOpenWindow(object context)
        {
            // A null context, or one that is neither a setup nor a string, leaves the window as it
            // was last configured.
            if (context != null)
            {
                var setup = context as ConfirmationWndSetup;
                if (setup != null)
                {
                    _currentSetup = setup;

                    if (IconImage != null)
                    {
                        if (setup.IconSprite != null)
                        {
                            IconImage.enabled = true;
                            IconImage.sprite = setup.IconSprite;
                        }
                        else
                        {
                            IconImage.enabled = false;
                        }
                    }

                    // Colors are applied only when UseColor or UseSecondaryColor is set; otherwise
                    // the text keeps whatever color it had before.
                    var selectedTerm = setup.TitleTerm;

                    if (TitleLocalize != null)
                    {
                        TitleLocalize.Term = selectedTerm.Term;
                    }

                    if (_titleText != null && selectedTerm.UseColor)
                    {
                        _titleText.color = selectedTerm.Color;
                    }

                    if (_titleTextOutline != null && selectedTerm.UseSecondaryColor)
                    {
                        _titleTextOutline.effectColor = selectedTerm.SecondaryColor;
                    }

                    selectedTerm = setup.MainTextTerm;
                    if (MainTextLocalize != null)
                    {
                        MainTextLocalize.Term = selectedTerm.Term;
                        // Turned back on because the string path disables it; without this, a
                        // setup opening that follows a string opening would keep showing the raw
                        // text.
                        MainTextLocalize.enabled = true;
                    }

                    if (_mainText != null && selectedTerm.UseColor)
                    {
                        _mainText.color = selectedTerm.Color;
                    }

                    if (_mainTextOutline != null && selectedTerm.UseSecondaryColor)
                    {
                        _mainTextOutline.effectColor = selectedTerm.SecondaryColor;
                    }

                    SetupButtons(setup);
                }
                else
                {
                    // The string path disables the Localize so the raw string is shown rather than
                    // a term. Title, icon, buttons and _currentSetup are left as they were.
                    var termText = context as string;
                    if (termText != null)
                    {
                        if (MainTextLocalize != null)
                        {
                            MainTextLocalize.enabled = false;
                        }

                        if (_mainText != null)
                        {
                            _mainText.text = termText;
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Base Awake runs before the component lookups.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            if (TitleLocalize != null)
            {
                _titleText = TitleLocalize.GetComponent<Text>();
                _titleTextOutline = TitleLocalize.GetComponent<Outline>();
            }

            if (MainTextLocalize != null)
            {
                _mainText = MainTextLocalize.GetComponent<Text>();
                _mainTextOutline = MainTextLocalize.GetComponent<Outline>();
            }

            if (LeftLocalize != null)
            {
                _leftText = LeftLocalize.GetComponent<Text>();
                // The background comes from LeftButton itself, so LeftButton must be assigned
                // whenever LeftLocalize is.
                _leftBkg = LeftButton.GetComponent<Image>();
                _leftTextOutline = LeftLocalize.GetComponent<Outline>();
            }

            if (RightLocalize != null)
            {
                _rightText = RightLocalize.GetComponent<Text>();
                _rightBkg = RightButton.GetComponent<Image>();
                _rightTextOutline = RightLocalize.GetComponent<Outline>();
            }
        }

        /// <summary>
        /// Click listeners are added here and removed in OnDisable, each with a null check.
        /// </summary>
        void OnEnable()
        {
            if (LeftButton != null)
            {
                LeftButton.onClick.AddListener(OnLeftClicked);
            }

            if (RightButton != null)
            {
                RightButton.onClick.AddListener(OnRightClicked);
            }
        }

        void OnDisable()
        {
            if (LeftButton != null)
            {
                LeftButton.onClick.RemoveListener(OnLeftClicked);
            }

            if (RightButton != null)
            {
                RightButton.onClick.RemoveListener(OnRightClicked);
            }
        }

        #region Internal

        /// <summary>
        /// Works out which term, background color and enabled flag go to each side. For example,
        /// with YesButtonPosition Left, the Yes term and YesButtonColor go on the left button,
        /// which is active only if YesEnabled is true. Any other position swaps them.
        /// </summary>
        private void SetupButtons(ConfirmationWndSetup wndSetup)
        {
            I2ColoredTermSelector leftTerm;
            I2ColoredTermSelector rightTerm;

            if (wndSetup.YesButtonPosition == ConfirmationWndSetup.Position.Left)
            {
                leftTerm = wndSetup.YesTerm;
                rightTerm = wndSetup.NoTerm;

                if (_leftBkg != null)
                {
                    _leftBkg.color = wndSetup.YesButtonColor;
                }
                if (_rightBkg != null)
                {
                    _rightBkg.color = wndSetup.NoButtonColor;
                }

                // These calls have no null check, so both buttons must be assigned.
                LeftButton.gameObject.SetActive(wndSetup.YesEnabled);
                RightButton.gameObject.SetActive(wndSetup.NoEnabled);
            }
            else
            {
                leftTerm = wndSetup.NoTerm;
                rightTerm = wndSetup.YesTerm;

                if (_leftBkg != null)
                {
                    _leftBkg.color = wndSetup.NoButtonColor;
                }
                if (_rightBkg != null)
                {
                    _rightBkg.color = wndSetup.YesButtonColor;
                }

                LeftButton.gameObject.SetActive(wndSetup.NoEnabled);
                RightButton.gameObject.SetActive(wndSetup.YesEnabled);
            }

            // Terms and text colors are applied after the sides are chosen, using the same null
            // and Use flag checks as the title.
            if (LeftLocalize != null)
            {
                LeftLocalize.Term = leftTerm.Term;
            }

            if (_leftText != null && leftTerm.UseColor)
            {
                _leftText.color = leftTerm.Color;
            }

            if (_leftTextOutline != null && leftTerm.UseSecondaryColor)
            {
                _leftTextOutline.effectColor = leftTerm.SecondaryColor;
            }

            if (RightLocalize != null)
            {
                RightLocalize.Term = rightTerm.Term;
            }

            if (_rightText != null && rightTerm.UseColor)
            {
                _rightText.color = rightTerm.Color;
            }

            if (_rightTextOutline != null && rightTerm.UseSecondaryColor)
            {
                _rightTextOutline.effectColor = rightTerm.SecondaryColor;
            }
        }

        /// <summary>
        /// Turns the left side back into yes or no. If Yes is on the right, the left button is No
        /// and closes with false.
        /// </summary>
        private void OnLeftClicked()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

            if (_currentSetup.YesButtonPosition == ConfirmationWndSetup.Position.Left)
            {
                CloseWindow(true);
            }
            else
            {
                CloseWindow(false);
            }
        }

        /// <summary>
        /// Mirrors OnLeftClicked: if Yes is on the left, the right button closes with false.
        /// </summary>
        private void OnRightClicked()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

            if (_currentSetup.YesButtonPosition == ConfirmationWndSetup.Position.Left)
            {
                CloseWindow(false);
            }
            else
            {
                CloseWindow(true);
            }
        }
        #endregion
    }
}
