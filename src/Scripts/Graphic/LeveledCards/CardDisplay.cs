/*
 * Base component for a small card tile that shows a card chosen by id and reports clicks on it.
 * DisplayCard stores the id through SetCardID and then calls UpdateGraphic; both are virtual, so
 * subclasses can draw the card. A Button click is forwarded as SignalOnCardClick carrying this
 * instance, and the click listener is attached only while the component is enabled.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Data.Cards;
using Assets.Scripts.Graphic.LeveledCards.Player;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.Objects.LeveledCards.Presets;
using I2.Loc;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Graphic.LeveledCards
{
    public class CardDisplay : MonoBehaviour
    {
        public PlayerAvatarController AvatarController;
        public Localize NameLocalize;
        public Text QualityText;
        public Text LevelText;
        public Text MaxShieldsText;
        public Button Button;

        public int ForceValueOverride
        {
            get
            {
                return _forceValueOverride;
            }
            set
            {
                _forceValueOverride = value;
                UpdateQualityValue();
            }
        }

        public bool Interactable
        {
            // Reads and writes Button.enabled, not Button.interactable. With no Button assigned,
            // it reads false and ignores writes.
            get { return Button != null && Button.enabled; }
            set
            {
                if (Button != null)
                {
                    Button.enabled = value;
                }
            }
        }

        protected CardID CurrentCardID { get; set; }

        private int _forceValueOverride = -1;

        private readonly Signal<CardDisplay> _signalOnCardClick = new Signal<CardDisplay>();

        public Signal<CardDisplay> SignalOnCardClick
        {
            get
            {
                return _signalOnCardClick;
            }
        }

        #region Public methods

        private void OnEnable()
        {
            // Adding the listener here and removing it in OnDisable keeps exactly one listener
            // across repeated enable and disable cycles.
            if (Button != null)
                Button.onClick.AddListener(OnCardClicked);
        }

        private void OnDisable()
        {
            if (Button != null)
                Button.onClick.RemoveListener(OnCardClicked);
        }

        public void DisplayCard(CardID cardID)
        {
            SetCardID(cardID);
            UpdateGraphic();
        }

        #endregion

        #region Protected methods

        protected virtual void SetCardID(CardID cardID)
        {
            CurrentCardID = cardID;
        }

        private void UpdateQualityValue()
        {
        }

        protected virtual void UpdateGraphic()
        {
        }

        private void OnCardClicked()
        {
            // Passing this lets a single subscriber tell apart the tiles that share its handler.
            _signalOnCardClick.Dispatch(this);
        }
        #endregion
    }
}
