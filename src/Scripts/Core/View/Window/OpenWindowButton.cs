/*
 * Button that plays a click sound and opens the window named by WindowID through the window
 * manager. The shop is the exception: it opens on a tab picked from timer and offer state, with an
 * analytics event logged first.
 */
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Data;
using Assets.Scripts.Data.Offers;
using Assets.Scripts.Timers;
using Assets.Scripts.Utils.Analytics;
using Assets.Scripts.Windows;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Core.View.Window {
  public class OpenWindowButton : MonoBehaviour {
    // Which Window to Open
    public WindowID WindowID;
    private Button _button;

    private void Awake() {
      // A Button on the same GameObject is required, since OnEnable uses this reference without a
      // null check.
      _button = GetComponent<Button>();
    }

    private void OnEnable() {
      _button.onClick.AddListener(OnClickListener);
    }

    private void OnDisable() {
      _button.onClick.RemoveListener(OnClickListener);
    }

    private void OnClickListener() {
      SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
      if (WindowID == WindowID.ShopWindow) {
        // Tab choice is Coins when the free-offer timer has expired or is not running. Otherwise
        // it is Offers while the offer reward timer runs, and Chests in every other case.
        if (TimerManager.Instance.tm.IsTimerExpired(FreeOfferTimerController.FreeOfferTimerID) ||
            !TimerManager.Instance.tm.IsTimerRunning(FreeOfferTimerController.FreeOfferTimerID)) {
          Singleton<GAWrapper>.Instance.LogShopScreenShow(NewShopWindowController.Tab.Coins.ToString(),
              Game.ScreenMgr.CurrentScreenID);
          Game.WindowExt.ShowShop(NewShopWindowController.Tab.Coins);
        } else if (OfferManager.Instance.RewardTimerRunning) {
          Singleton<GAWrapper>.Instance.LogShopScreenShow(NewShopWindowController.Tab.Offers.ToString(),
              Game.ScreenMgr.CurrentScreenID);
          Game.WindowExt.ShowShop(NewShopWindowController.Tab.Offers);
        } else {
          Singleton<GAWrapper>.Instance.LogShopScreenShow(NewShopWindowController.Tab.Chests.ToString(),
              Game.ScreenMgr.CurrentScreenID);
          Game.WindowExt.ShowShop(NewShopWindowController.Tab.Chests);
        }
      }
      else
      {
        Singleton<WindowManager>.Instance.OpenWindow(WindowID);
      }
    }
  }
}
