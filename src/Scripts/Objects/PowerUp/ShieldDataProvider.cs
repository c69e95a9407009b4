/*
 * Tracks how many shields a player can use, either drawn from the shield currency in the wallet
 * with a per-level cap (Currency mode) or counted down from a preset number (PresetValue mode).
 * Shields computes the count for the active mode. Every setter, UseShield and RefillShield push
 * that count to the optional CurrencyController through UpdateValue. Setting Type also turns off
 * that controller's AutoUpdate, so the pushed value is the one shown.
 */
using System;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.View;
using Assets.Scripts.Core.Helpers;
using UnityEngine;

namespace Assets.Scripts.Objects.PowerUp
{
    [Serializable]
    public class ShieldDataProvider
    {
        /// <summary>
        /// Selects where Shields reads from: the wallet with a per-level cap, or the local preset
        /// counter.
        /// </summary>
        public enum ProviderType { Currency, PresetValue }

        [SerializeField]
        private ProviderType _type;
        public ProviderType Type
        {
            get
            {
                return _type;
            }
            set
            {
                SetType(value);
            }
        }

        public CurrencyController CurrencyController;

        public CurrencyID CurrencyID = CurrencyID.Shields;
        [Header("Currency Settings")]
        private int _maxShields;
        public int MaxShields
        {
            get
            {
                return _maxShields;
            }
            set
            {
                _maxShields = value;
                UpdateValue();
            }
        }

        private int _usedShields;
        public int UsedShields
        {
            get
            {
                return _usedShields;
            }
            set
            {
                _usedShields = value;
                UpdateValue();
            }
        }

        public long Shields
        {
            get
            {
                // In Currency mode the count is the smallest of the remaining level allowance, the
                // wallet balance and MaxShields; e.g. MaxShields 3, UsedShields 1 and 5 in the
                // wallet give min(2, 5) = 2, while 1 in the wallet gives 1.
                if (Type == ProviderType.Currency)
                {
                    // number of shields to give
                    int shieldsToGive = _maxShields - _usedShields;

                    // number of shields in wallet
                    shieldsToGive = Mathf.Min((int)Currency.Instance.GetCurrency(CurrencyID), shieldsToGive);
                    return MathHelper.Min(_maxShields, shieldsToGive);
                }

                return _presetValue;
            }
        }

        private long _presetValue;
        public long PresetValue
        {
            set
            {
                _presetValue = value;
                UpdateValue();
            }
        }

        public bool UseShield()
        {
            if (Type == ProviderType.Currency)
            {
                // Uses the same capped count as the display, so a shield is refused once the level
                // allowance is used up, even if the wallet still holds some.
                if (Shields > 0)
                {
                    //Use a shield from the wallet, can fail if in this point there are no shields. 
                    //Note that this does not lower the number of shields to be used! 
                    Currency.Instance.SpendCurrency(CurrencyID, 1, true);

                    //This lowers the number of shields to be used in a level. 
                    _usedShields++;
                    UpdateValue();

                    //Data successfully taken. 
                    return true;
                }

                //Not enough data to grant a shield. 
                return false;
            }

            // Preset mode only decrements the local counter; the wallet is not touched.
            if (_presetValue > 0)
            {
                _presetValue--;
                UpdateValue();
                return true;
            }

            // no preset data
            return false;
        }

        public void RefillShield()
        {
            // Resets both modes at once, whichever Type is active: the level allowance starts over
            // and the preset counter becomes 5.
            _usedShields = 0;
            _presetValue = 5;
            UpdateValue();
        }

        public void UpdateValue()
        {
            if (CurrencyController != null)
            {
                CurrencyController.SetCurrency(CurrencyID, Shields);
            }
        }

        // Return the number of shields that can be attached to the current level. 
        public int GetShieldRefillNum()
        {
            // E.g. MaxShields 3 with 7 shields in the wallet returns 3; with 2 in the wallet it
            // returns 2.
            return (int)MathHelper.Min(_maxShields, Currency.Instance.GetCurrency(CurrencyID));
        }

        private void SetType(ProviderType type)
        {
            _type = type;

            // Both branches disable AutoUpdate and push the current count; only Currency mode also
            // points the controller at the shield currency.
            if (_type == ProviderType.PresetValue)
            {
                if (CurrencyController != null)
                {
                    CurrencyController.AutoUpdate = false;
                    CurrencyController.SetCurrency(CurrencyID, Shields);
                }
            }
            else
            {
                if (CurrencyController != null)
                {
                    CurrencyController.CurrencyID = CurrencyID.Shields;
                    CurrencyController.AutoUpdate = false;
                    CurrencyController.SetCurrency(CurrencyID, Shields);
                }
            }
        }
    }
}
