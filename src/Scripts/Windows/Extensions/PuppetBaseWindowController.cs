using Assets.Scripts.Core.Dough;
using static Assets.Scripts.Core.Game;
using Assets.Scripts.Core.View.Window;

namespace Assets.Scripts.Windows.Extensions {
	/// <summary>
	/// Base of the Puppet wiindows, which sets overlays on every onWindowState.
	/// </summary>
	public abstract class PuppetBaseWindowController : ABaseWindowController {
		public CurrencyID[] OverlayCurrencies;

		/// <summary>
		/// Currencies are pushed only when this window is opened and focused, so a window regaining
		/// focus restores its own overlay set.
		/// </summary>
		protected internal override void OnWindowStateChange () {
			base.OnWindowStateChange();

			if (HasFocus == true && State == WindowDetail.WindowState.Opened) {
                WindowExt.SetWindowCurrencies(OverlayCurrencies);
			}
		}
	}
}
