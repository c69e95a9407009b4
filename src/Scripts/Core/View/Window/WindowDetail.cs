/*
 * Holds the record for one window instance: its root object, controller, result, focus and
 * lifecycle state, plus callbacks fired as that state changes. Setting State pushes the value to
 * the controller and raises the state-change, opened or closed callbacks. Reaching Closed or
 * Pooled also releases the listeners. Close requests raised by the controller are routed back here
 * and forwarded to the window manager together with this record and the result.
 */
using System;
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using UnityEngine;

namespace Assets.Scripts.Core.View.Window {
  [Serializable]
  public class WindowDetail {
    public enum WindowState {
      Closed,
      Opening,
      Opened,
      Closing,
      Pooled
    }

    /// <summary>
    /// Shared across all instances; the private constructor pre-increments it, so the first record
    /// gets UniqueID 1.
    /// </summary>
    private static int _lastUniqueId = 0;

    public GameObject RootGameObject;
    public RectTransform WindowRectTransform;

    [DisableInInspector]
    public WindowID WindowId;
    [DisableInInspector]
    public int UniqueID;

    //Called when the window is about to close
    public Action<WindowDetail, object> OnClosing { get; set; }

    //Called when the window closes
    public Action<WindowDetail, object> OnClosed { get; set; }

    //Called when the window opens
    public Action<WindowDetail> OnOpened { get; set; }

    //Called when the window state changes
    public Action<WindowDetail> OnStateChange { get; set; }

    private ABaseWindowController _windowController;

    public ABaseWindowController WindowController {
      get { return _windowController; }
      internal set { SetController(value); }
    }

    public object WindowResult;

    [SerializeField]
    [DisableInInspector]
    private bool _hasFocus;

    public bool HasFocus {
      get { return _hasFocus; }
      // Forwarded to the controller so both sides agree on focus; before a controller is set, only
      // the field changes.
      internal set {
        _hasFocus = value;
        if (_windowController != null) {
          _windowController.HasFocus = _hasFocus;
        }
      }
    }

    private WindowState _state;

    //Construct
    public WindowDetail(WindowID windowId, GameObject rootGameObject) : this() {
      WindowId = windowId;
      RootGameObject = rootGameObject;
      WindowRectTransform = RootGameObject.GetComponent<RectTransform>();
      // Assigning through the property subscribes this record to the controller's close-request
      // signal.
      WindowController =
          WindowRectTransform.GetOrAddComponent<ABaseWindowController, BaseWindowController>();
    }

    private WindowDetail() {
      UniqueID = ++_lastUniqueId;
    }

    public void Dispose() {
      OnClosing = null;
      OnClosed = null;
      OnOpened = null;
      OnStateChange = null;

      WindowRectTransform = null;
      _windowController = null;
      WindowResult = null;
      RootGameObject = null;
    }

    public WindowState State {
      get { return _state; }
      set {
        // Assigning the same state again raises no callbacks.
        if (_state == value) {
          return;
        }

        _state = value;

        if (_windowController != null) {
          _windowController.State = _state;
        }

        if (OnStateChange != null) {
          OnStateChange(this);
        }

        if (_state == WindowState.Closed || _state == WindowState.Pooled) {
          // Listeners are cleared only when OnClosed is set; if it is null, the other callbacks
          // stay attached.
          if (OnClosed != null) {
            OnClosed(this, WindowResult);

            OnClosing = null; // Release all the listeners
            OnClosed = null;
            OnOpened = null;
            OnStateChange = null;
          }
        }
        else if (_state == WindowState.Opened) {
          if (OnOpened != null) {
            OnOpened(this);
          }
        }
      }
    }

    public virtual void Hide() {
      if (WindowController != null) {
        WindowController.Hide();
      }
    }

    public virtual void Show() {
      if (WindowController != null) {
        WindowController.Show();
      }
    }

    private void SetController(ABaseWindowController controller) {
      // Returning on the same controller keeps the close-request listener from being added twice.
      if (_windowController == controller) {
        return;
      }

      if (_windowController != null) {
        _windowController.OnCloseRequestSignal.RemoveListener(OnCloseRequest);
      }

      _windowController = controller;
      _windowController.OnCloseRequestSignal.AddListener(OnCloseRequest);
    }

    /// <summary>
    /// Called from the controller's close-request signal. The immediately flag chooses between the
    /// manager's immediate close and its regular close.
    /// </summary>
    private void OnCloseRequest(bool immediately, object result = null) {
      if (immediately) {
        Game.WindowMgr.CloseWindowImmediately(this, result);
      }
      else {
        Game.WindowMgr.CloseWindow(this, result);
      }
    }
  }
}
