/*
 * Accumulates charge time toward MaxTime and reports changes through two signals. Initialize sets
 * the ability and the limit and fires OnAbilityChangeSignal, but leaves CurrentTime as it is.
 * Charge adds Time.deltaTime, so it expects one call per frame, and fires OnChargeUpdateSignal.
 * Restart clears Ready and CurrentTime and fires the update signal again.
 */
using Assets.Scripts.Objects.Ability;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Assets.Scripts.Utils
{
    public class AbilityCharger : MonoBehaviour
    {
        public float MaxTime
        {
            get { return _maxTime; }
            private set { _maxTime = value; }
        }

        public float CurrentTime
        {
            get { return _currentTime; }
            private set { _currentTime = value; }
        }

        public float Progress
        {
            // Can exceed 1 because the last step may overshoot: with MaxTime 2, CurrentTime 1.99
            // plus 0.02 gives 1.005. With MaxTime 0, the float division yields NaN or infinity.
            get { return _currentTime/ MaxTime; }
        }

        public Ability Ability { get; private set; }

        public bool Ready;

        [SerializeField]
        private float _maxTime;
        [SerializeField]
        private float _currentTime;

        private Signal<AbilityCharger> _onChargeUpdateSignal = new Signal<AbilityCharger>();
        private Signal<AbilityCharger> _onAbilityChangeSignal = new Signal<AbilityCharger>();

        public Signal<AbilityCharger> OnChargeUpdateSignal
        {
            get { return _onChargeUpdateSignal; }
        }

        public Signal<AbilityCharger> OnAbilityChangeSignal
        {
            get { return _onAbilityChangeSignal; }
        }



        private void Start()
        {
            Ready = false;
        }

        public void Initialize(Ability ability, float maxTime)
        {
            Ability = ability;
            MaxTime = maxTime;
            _onAbilityChangeSignal.Dispatch(this);
        }

        public void Charge()
        {
            if (CurrentTime < MaxTime)
            {
                CurrentTime += Time.deltaTime;
                _onChargeUpdateSignal.Dispatch(this);
            }
            else
            {
                // Ready turns true one call after the limit is reached, with one extra update
                // dispatch; later calls dispatch nothing until Restart.
                if (!Ready)
                {
                    Ready = true;
                    _onChargeUpdateSignal.Dispatch(this);
                }
            }
        }

        public void Restart()
        {
            Ready = false;
            CurrentTime = 0;
            _onChargeUpdateSignal.Dispatch(this);
        }
    }
}
