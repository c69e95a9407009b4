using Assets.Scripts.Windows.Extensions;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Core.View.Window {
  /// <summary>
  /// Added by WindowDetail when a window root has no controller.
  /// </summary>
  public class BaseWindowController : PuppetBaseWindowController {
    // Context passed in when the window was prepared to open
    public object ContextObj;

    protected internal override void InitializeWindow() {
    }

    //What you want to do before the window is actually opened
    protected internal override void PrepareToOpenWindow(object context) {
      // Kept so that code running after the open can read the context.
      this.ContextObj = context;
    }
  }
}
