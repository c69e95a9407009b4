/*
 * Saved record of which tutorials the player has seen, plus three hint flags with signals that let
 * listeners react when those flags change. The tutorial booleans are plain public fields. The
 * three hint flags sit in serialized private fields and are changed through Set methods that act
 * only on a real change. Both signals are created lazily by their properties and are never
 * serialized. A setter dispatches only if some caller has already read the matching signal
 * property, so changes made before anyone asks for the signal raise nothing.
 */
using System;
using Assets.Scripts.Core.Saving;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Assets.Scripts.Data.Hints
{
    public class HintsSO : ASaveObject
    {

        #region Playback progress - serialized

        public bool Tutorial1Played;
        public bool Tutorial2Played;
        public bool Tutorial3Played;
        public bool Tutorial3_1Played;
        public bool Tutorial4Played;
        public bool Tutorial5Played;
        public bool Tutorial6Played;
        public bool Tutorial7Played;
        public bool Tutorial8Played;
        public bool Tutorial9Played;
        public bool Tutorial10Played;
        public bool Tutorial11Played;
        public bool Tutorial12Played;
        public bool Tutorial13Played;
        public bool Tutorial14Played;

        /// <summary>
        /// If Tutorial 11 should be played after next level ends
        /// </summary>
        public bool Tutorial11ShouldPlay;

        #endregion



        #region Should show hints - serialized with backing fields
        

        /// <summary>
        /// NonSerialized keeps the signal out of the save data. After loading it stays null until
        /// OnHintDissapearSignal is read.
        /// </summary>
        [NonSerialized]
        private Signal _onHintDissapearSignal;

        [NonSerialized]
        private Signal<bool> _onNewPlayerSignal;


        [SerializeField]
        private bool _cardUpgradeBought;
        /// <summary>
        /// Assigning this property goes through SetCardUpgradeBought, so a change also notifies
        /// listeners. The other two hint properties work the same way.
        /// </summary>
        public bool CardUpgradeBought
        {
            get { return _cardUpgradeBought; }
            set { SetCardUpgradeBought(value); }
        }

        [SerializeField]
        private bool _briefcaseUnlocked;
        public bool BriefcaseUnlocked
        {
            get { return _briefcaseUnlocked; }
            set { SetBriefcaseUnlocked(value); }
        }

        [SerializeField]
        private bool _newPlayerInCollection;
        public bool NewPlayerInCollection
        {
            get { return _newPlayerInCollection; }
            set { SetNewPlayerInCollection(value); }
        }

        #endregion
        

        public Signal OnHintDissapearSignal
        {
            get
            {
                if(_onHintDissapearSignal == null)
                    _onHintDissapearSignal = new Signal();
                return _onHintDissapearSignal;
            }
            
        }

        public Signal<bool> OnNewPlayerSignal
        {
            get
            {
                if (_onNewPlayerSignal == null)
                    _onNewPlayerSignal = new Signal<bool>();
                return _onNewPlayerSignal;
            }
            
        }
        #region Overrides of ASaveObject

        /// <summary>
        /// Every flag is reset to false. The hint flags go through their setters, so a change from
        /// true to false still notifies any listener that already exists.
        /// </summary>
        public override void WriteDefaults()
        {
            Tutorial1Played = false;
            Tutorial2Played = false;
            Tutorial3Played = false;
            Tutorial3_1Played = false;
            Tutorial4Played = false;
            Tutorial5Played = false;
            Tutorial6Played = false;
            Tutorial7Played = false;
            Tutorial8Played = false;
            Tutorial9Played = false;
            Tutorial10Played = false;
            Tutorial11Played = false;
            Tutorial12Played = false;
            Tutorial13Played = false;
            Tutorial14Played = false;
            Tutorial11ShouldPlay = false;

            SetCardUpgradeBought(false);
            SetBriefcaseUnlocked(false);
            SetNewPlayerInCollection(false);
        }

        #endregion

        #region Setters

        public void SetCardUpgradeBought(bool value)
        {
            // Because of the equality check, assigning the same value twice dispatches only once.
            if (_cardUpgradeBought != value)
            {
                _cardUpgradeBought = value;
                //if setting to true, hints can disappear
                if (_onHintDissapearSignal != null)
                {
                    // The signal fires for changes in both directions and carries no value, so a
                    // listener must read the property to learn the new state.
                    _onHintDissapearSignal.Dispatch();
                }
            }
        }

        public void SetBriefcaseUnlocked(bool value)
        {
            if (_briefcaseUnlocked != value)
            {
                _briefcaseUnlocked = value;
                //if setting to true, hints can disappear
                if (_onHintDissapearSignal != null)
                {
                    // BriefcaseUnlocked shares this signal with CardUpgradeBought, so the dispatch
                    // alone does not say which flag changed.
                    _onHintDissapearSignal.Dispatch();
                }
            }
        }

        public void SetNewPlayerInCollection(bool value)
        {
            if (_newPlayerInCollection != value)
            {
                _newPlayerInCollection = value;
                //if setting to true, hints can disappear
                if (_onNewPlayerSignal != null)
                {
                    // Unlike the other two flags, this one has its own signal and passes the new
                    // value, so listeners receive true or false directly.
                    _onNewPlayerSignal.Dispatch(value);
                }
            }
        }

        #endregion
    }
}
