using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.View.Screen;

namespace Assets.Scripts.Screens
{
	/// <summary>
	/// Implemented screen manager in order to use window extension system, also the back button and navigation solution.
	/// </summary>
	public class PuppetBaseScreenController : DefaultScreenController
	{
		public bool				ShowNavigation = false;
		public CurrencyID[]		OverlayCurrencies;

		/// <summary>
		/// Runs on every focus, so the overlay shows this screen's currencies and navigation
		/// buttons again after returning from another screen.
		/// </summary>
		public override void OnFocus()
		{
			base.OnFocus();
			Game.WindowExt.SetWindowCurrencies(OverlayCurrencies);
			Game.WindowExt.UpdateNavigationButtons();
		}
	}
}
