/*
 * Button that shows the shop on a chosen tab, or switches tabs in place when it sits inside a shop
 * window.
 */
using Assets.Scripts.Utils.Analytics;
using Assets.Scripts.Windows;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Core.View.Window {
  public class OpenShopWindowButton : MonoBehaviour {
    public bool InShop;
    public Assets.Scripts.Windows.NewShopWindowController.Tab TabToOpen;
    private Button _button;
    private NewShopWindowController _shopWindow;

    private void Awake() {
      _button = GetComponent<Button>();

      if (InShop) {
        _shopWindow = GetComponentInParent<NewShopWindowController>();
      }
    }

    /// <summary>
    /// The click listener is attached only while the component is enabled and removed on disable,
    /// so it is never registered twice.
    /// </summary>
    private void OnEnable() {
      _button.onClick.AddListener(OpenShopWindow);
    }

    private void OnDisable() {
      _button.onClick.RemoveListener(OpenShopWindow);
    }

    private void OpenShopWindow() {
      // If InShop is set but no shop controller was found among the parents, the click falls back
      // to logging and opening the shop normally.
      if (InShop && _shopWindow != null) {
        _shopWindow.SelectTab(TabToOpen, true);
      } else {
        Singleton<GAWrapper>.Instance.LogShopScreenShow(TabToOpen.ToString(),
            Game.ScreenMgr.CurrentScreenID);
        Game.WindowExt.ShowShop(TabToOpen);
      }
    }
  }
}
