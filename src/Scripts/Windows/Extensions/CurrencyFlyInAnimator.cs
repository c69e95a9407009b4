using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.View;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Assets.Scripts.Windows.Extensions
{
    /// <summary>
    /// Carries a gained amount from where it was won to its item of the currency overlay: after
    /// Delay it flies there in FlightDuration seconds, adds the amount to the currency's display
    /// value, raises SignalOnFinished and destroys itself.
    /// </summary>
    public class CurrencyFlyInAnimator : MonoBehaviour
    {
        #region Serialized data

        public CurrencyIconDisplay IconDisplay;
        public float FlightDuration = 0.75f;

        #endregion Serialized data

        #region Public data

        public CurrencyID CurrencyID;
        public long CarriedAmount;
        public float Delay;

        /// <summary>
        /// Set by the overlay, again each time the currency's slot moves.
        /// </summary>
        public CurrencyOverlayItem TargetCurrencyOverlayItem;

        public readonly Signal<CurrencyFlyInAnimator> SignalOnFinished = new Signal<CurrencyFlyInAnimator>();

        #endregion Public data

        #region Private data

        private Vector3 _startPosition;
        private float _flightTime;

        #endregion Private data

        public bool DestinationReached { get; private set; }

        #region MonoBehaviour Implementation

        private void Start()
        {
            _startPosition = transform.position;

            if (IconDisplay != null)
            {
                IconDisplay.SetCurrency(CurrencyID);
            }
        }

        private void Update()
        {
            if (DestinationReached)
            {
                return;
            }

            // Windows may stop the game time, so the flight runs on unscaled time.
            if (Delay > 0f)
            {
                Delay -= Time.unscaledDeltaTime;
                return;
            }

            _flightTime += Time.unscaledDeltaTime;
            float progress = FlightDuration > 0f ? Mathf.Clamp01(_flightTime / FlightDuration) : 1f;

            if (TargetCurrencyOverlayItem != null)
            {
                transform.position = Vector3.Lerp(_startPosition, TargetCurrencyOverlayItem.transform.position, progress);
            }

            if (progress >= 1f)
            {
                ReachDestination();
            }
        }

        #endregion MonoBehaviour Implementation

        #region Internal

        private void ReachDestination()
        {
            DestinationReached = true;

            Currency.Instance.AddCurrencyDisplayValue(CurrencyID, CarriedAmount);
            SignalOnFinished.Dispatch(this);

            Destroy(gameObject);
        }

        #endregion Internal
    }
}
