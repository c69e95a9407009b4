/*
 * Starts the shop's follow-up tutorials one at a time. InitializeTutorial stores the shop
 * controller and immediately calls CallTutorialList, which checks the hint flags in
 * GlobalData.HintsData to pick Tutorial12 or Tutorial13. The chosen task is opened in the main
 * tutorial window, pointed at a single shop control and given the shop's matching button callback.
 * Each call opens at most one tutorial.
 */
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using UnityEngine;

namespace Assets.Scripts.Windows.Tutorial
{
    public class TutorialShopWindowController : MonoBehaviour
    {
        /// <summary>
        /// Stored as Object and cast to NewShopWindowController on every use, so a parent of
        /// another type makes the casts throw once a branch is taken.
        /// </summary>
        private Object _parentController;
        public TutorialTask Tutorial12;
        public TutorialTask Tutorial13;

        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void InitializeTutorial(Object parentController)
        {
            _parentController = parentController;
            CallTutorialList();
        }

        public void CallTutorialList()
        {
            // Flags form a chain: e.g. 11 played and 12 not opens Tutorial12; 12 played and 13 not
            // opens Tutorial13; 11 not played opens neither, since 13 also needs 12. The Chests
            // tab is selected before FreeChest's transform is taken.
            if (Tutorial12 != null && !GlobalData.HintsData.Tutorial12Played && GlobalData.HintsData.Tutorial11Played)
            {
                ((NewShopWindowController)_parentController).SelectTab(NewShopWindowController.Tab.Chests, true);
                var LastObjectList = new List<GameObject>() { ((NewShopWindowController)_parentController).FreeChest.gameObject };
                // The context carries the task, the transforms of the highlighted objects and the
                // shop controller, and the chest-button callback is passed alongside it.
                Singleton<WindowManager>.Instance.OpenWindow(WindowID.TutorialMainWindow, null,
                    new TutorialContext(Tutorial12, TutorialMainWindow.GetObjectTransforms(LastObjectList), _parentController),
                     ((NewShopWindowController)_parentController).TutorialChestBtnWindowCallback);
            }
            else if (Tutorial13 != null && !GlobalData.HintsData.Tutorial13Played && GlobalData.HintsData.Tutorial12Played)
            {
                // Tutorial13 highlights the shop's CloseButton and is opened with the back-button
                // callback instead.
                var LastObjectList = new List<GameObject>() {((NewShopWindowController)_parentController).CloseButton.gameObject };
                Singleton<WindowManager>.Instance.OpenWindow(WindowID.TutorialMainWindow, null,
                  new TutorialContext(Tutorial13, TutorialMainWindow.GetObjectTransforms(LastObjectList), _parentController),
                   ((NewShopWindowController)_parentController).TutorialBackBtnWindowCallback);
            }
        }
    }
}
