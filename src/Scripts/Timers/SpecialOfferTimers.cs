/*
 * Relays consumption of the stadium daily reward timer as a static offer-expired signal. Any other
 * consumed timer is ignored. The signal is created on first access and dispatched only if it
 * exists.
 */
namespace Assets.Scripts.Timers
{
    using Assets.Scripts.Core;
    using Assets.Scripts.Core.Dough;
    using Assets.Scripts.Core.Timer;
    using Assets.Scripts.Screens.StadiumScreen;
    using strange.extensions.context.api;
    using strange.extensions.signal.impl;

    public class SpecialOfferTimers : AConsumeTimersListener
	{
        private static Signal _offerExpiredSignal;

		public static Signal OnOfferExpiredSignal
		{
			get
			{
				if (_offerExpiredSignal == null)
				{
					_offerExpiredSignal = new Signal();
				}
				return _offerExpiredSignal;
			}
		}

		protected override void OnConsume(TimerInfoSO timer)
		{
			if (timer.ID == QUAROVIOTimerManager.StadiumDailyRewardTimerRef.TimerID)
			{
				if (_offerExpiredSignal != null)
				{
					_offerExpiredSignal.Dispatch();
				}
			}
		}
	}
}
