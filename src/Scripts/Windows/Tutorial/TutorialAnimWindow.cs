/*
 * Shows a tutorial animation window built from a prefab GameObject passed as the open context. The
 * prefab is instantiated under ParentTransform. Its TutorialAnimSetup, if present, supplies the
 * icon and the name and hint terms. The OK button is hidden on enable, revealed by a coroutine
 * after TimeToButtonShow real-time seconds, and closes the window.
 */
using System.Collections;
using Assets.Scripts.Core;
using Assets.Scripts.Utils.Analytics;
using I2.Loc;
using Assets.Scripts.Windows.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Windows.Tutorial
{
    public class TutorialAnimWindow : PuppetBaseWindowController
    {
        [Header("References")]
        public RectTransform ParentTransform;
        public Image MainIcon;
        public Localize NameLocalize;
        public Localize HintLocalize;
        public Button OkButton;
        [Header("Setup")]
        public float TimeToButtonShow = 1f;

        #region Base
        protected internal override void PrepareToOpenWindow(object context)
        {
            if (context != null)
            {
                GameObject template = (GameObject) context;
                // Placed as first sibling so it sits behind the other children of ParentTransform,
                // which Unity UI draws later and therefore on top.
                Instantiate(template, ParentTransform).transform.SetAsFirstSibling();
                // The setup is read from the prefab itself, not from the instantiated copy.
                TutorialAnimSetup setup = template.GetComponent<TutorialAnimSetup>();
                if (setup != null)
                {
                    MainIcon.sprite = setup.TutorialIcon;
                    NameLocalize.SetTerm(setup.TutorialNameTerm.Term);
                    HintLocalize.SetTerm(setup.TutorialHintTerm.Term);
                }
                StartCoroutine(ShowHintButtonCoroutine());
            }
        }
        #endregion

        #region Unity callbacks

        private void OnEnable()
        {
            if (OkButton != null)
            {
                OkButton.onClick.AddListener(OnOkButtonClick);
                // Hidden on enable so that only the delayed coroutine makes the button visible.
                OkButton.gameObject.SetActive(false);
            }
        }

        private void OnDisable()
        {
            if (OkButton != null)
            {
                OkButton.onClick.RemoveListener(OnOkButtonClick);
            }
        }
        #endregion

        #region Button callbacks

        private void OnOkButtonClick()
        {
            CloseWindow();
        }

        #endregion

        #region Coroutines

        private IEnumerator ShowHintButtonCoroutine()
        {
            // Real-time wait ignores Time.timeScale, so the button still appears when the game is
            // paused.
            yield return new WaitForSecondsRealtime(TimeToButtonShow);
            OkButton.gameObject.SetActive(true);
        }

        #endregion
    }
}
