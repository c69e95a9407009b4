/*
 * Window that lets the player choose a control scheme from a row of buttons and marks the current
 * choice with a movable Selection highlight. Click listeners are attached while the component is
 * enabled and detached when it is disabled. A click stores the chosen id in application data,
 * saves it and moves the highlight. The highlight is hidden while the window prepares to open,
 * then shown and repositioned once it has opened.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Windows.Extensions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


namespace Assets.Scripts.Windows
{
    public class ControlsWindowController : PuppetBaseWindowController
    {
        [Space(10)]
        public GameObject[] ControlsButtonGameObjects;
        /// <summary>
        /// Parallel to ControlsButtonGameObjects: the id at index i belongs to the button at index
        /// i. It needs at least as many entries, since both UpdateSelection and OnControlsSet index
        /// it by button position.
        /// </summary>
        public string[] ControlButtonsIds;
        public RectTransform Selection;

        /// <summary>
        /// Keeps the exact delegates added in LinkButtons so UnlinkButtons can remove them; a newly
        /// built lambda would not match in RemoveListener.
        /// </summary>
        private UnityAction[] _buttonActions;

        private void OnEnable()
        {
            LinkButtons();
        }

        private void OnDisable()
        {
            UnlinkButtons();
        }

        protected internal override void PrepareToOpenWindow(object context)
        {
            if (Selection != null)
            {
                Selection.gameObject.SetActive(false);
            }
        }

        protected internal override void OnWindowOpened()
        {
            if (Selection != null)
            {
                Selection.gameObject.SetActive(true);
            }

            UpdateSelection();
        }

        /// <summary>
        /// Moves the highlight onto the first button whose id equals the stored ControlType; if
        /// none matches, the highlight stays where it was.
        /// </summary>
        private void UpdateSelection()
        {
            if (ControlsButtonGameObjects != null && Selection != null)
            {
                for (int i = 0; i < ControlsButtonGameObjects.Length; i++)
                {
                    string id = ControlButtonsIds[i];
                    if (id == GlobalData.ApplicationData.ControlType)
                    {
                        RectTransform rectTransform = ControlsButtonGameObjects[i].GetComponent<RectTransform>();
                        Selection.position = rectTransform.position;
                        return;
                    }
                }
            }
        }

        private void LinkButtons()
        {
            if (ControlsButtonGameObjects != null)
            {
                _buttonActions = new UnityAction[ControlsButtonGameObjects.Length];
                for (int i = 0; i < ControlsButtonGameObjects.Length; i++)
                {
                    Button button = ControlsButtonGameObjects[i].GetComponent<Button>();
                    if (button != null)
                    {
                        // Copy of the loop counter so each lambda captures its own button index
                        // rather than the single shared loop variable.
                        int index = i;
                        _buttonActions[i] = () =>
                        {
                            OnControlsSet(index);
                        };
                        button.onClick.AddListener(_buttonActions[i]);
                    }
                }
            }
        }

        private void UnlinkButtons()
        {
            if (ControlsButtonGameObjects != null && _buttonActions != null)
            {
                for (int i = 0; i < ControlsButtonGameObjects.Length && i < _buttonActions.Length; i++)
                {
                    Button button = ControlsButtonGameObjects[i].GetComponent<Button>();
                    if (button != null && _buttonActions[i] != null)
                    {
                        button.onClick.RemoveListener(_buttonActions[i]);
                    }
                }
            }
        }

        private void OnControlsSet(int index)
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

            GlobalData.ApplicationData.ControlType = ControlButtonsIds[index];
            GlobalData.ApplicationDS.Save();

            UpdateSelection();
        }
    }
}
