/*
 * Window controller whose initialization, open preparation and Unity Start and Update hooks all do
 * nothing.
 */
namespace Assets.Scripts.Core.View.Window {
  public class DefaultWindowController : ABaseWindowController {
    private void Start() {
    }

    private void Update() { }

    protected internal override void InitializeWindow() { }

    protected internal override void PrepareToOpenWindow(object context) { }
  }
}
