/*
 * Coroutine wait that ends after a given amount of window time, measured as real time scaled by
 * the window controller's WindowTimeScale.
 */
using UnityEngine;

namespace Assets.Scripts.Core.View.Window {
  public class WaitForSecondsWindow : CustomYieldInstruction {
    private float waitTime;
    private float _previousRTime;
    private float _currentTime;
    private ABaseWindowController _windowController;

    public WaitForSecondsWindow(ABaseWindowController windowController, float time) {
      _previousRTime = Time.realtimeSinceStartup;
      _windowController = windowController;
      waitTime = time;
    }

    public override bool keepWaiting {
      get {
        float current = Time.realtimeSinceStartup;
        // Real time ignores Time.timeScale. With a scale of 0.5 a two-second wait takes four real
        // seconds, and a scale of zero pauses it.
        _currentTime += (current - _previousRTime) * _windowController.WindowTimeScale;
        _previousRTime = current;

        return _currentTime < waitTime;
      }
    }
  }
}
