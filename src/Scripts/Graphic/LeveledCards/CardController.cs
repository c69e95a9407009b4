/*
 * Drives one player card's visuals and click behaviour in the album, team and level screens, using
 * the card's cached data and its preset definition. Linking an ID through LinkCard calls
 * UpdateView. For the player's own cards, UpdateView runs DetermineState to pick a CardState and
 * then SetState to toggle the view's widgets; opponent cards use the level stored by
 * SetAsOpponentCard instead. OnEnable and OnDisable wire the view's buttons, and a card click goes
 * through SelectCard: the first click on an Active card reveals its action buttons, and later
 * clicks, or clicks on cards in other states, open the upgrade window. Use, Remove and
 * select-for-game requests leave through the static SignalOnCardAction, shared by every instance,
 * for outside listeners to act on.
 */
using System;
using Assets.Scripts.Data;
using Assets.Scripts.Data.Cards;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.Objects.LeveledCards.Presets;
using Assets.Scripts.Screens.AlbumScreen;
using Assets.Scripts.Utils.Analytics;
using Assets.Scripts.Core;
using Assets.Scripts.Core.View.Window;
using static Assets.Scripts.Windows.UpgradeCardController;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Graphic.LeveledCards
{
    public class CardController : MonoBehaviour
    {
        /// <summary>
        /// Set by SetAsOpponentCard. When true, UpdateView skips DetermineState and the cached
        /// player data, OnEnable attaches no card click, and quality comes from _opponentLevel.
        /// </summary>
        public bool OpponentCard;
        /// <summary>
        /// Set by DetermineState for Legendary rarity. It selects the legendary branch there and
        /// the legendary arguments in OpenUpgradeWindow.
        /// </summary>
        public bool LegendaryCard;
        [Space(5)]
        public bool InTeam;
        /// <summary>
        /// Either level-screen flag hides the Remove button in SelectCard. InAfterLevel also stops
        /// OnEnable from attaching the card click, and it keeps an owned team card in Active rather
        /// than InTeam.
        /// </summary>
        public bool InBeforeLevel;
        public bool InAfterLevel;
        /// <summary>
        /// Computed in SetState by comparing owned and needed card counts; it swaps the Info button
        /// for the Upgrade button.
        /// </summary>
        public bool ReadyToUpgrade;
        /// <summary>
        /// Set when the card can no longer be upgraded; it keeps the Upgrade button hidden in
        /// SelectCard and UpdateView.
        /// </summary>
        public bool MaxLevel;
        [Space(5)]
        public CardView View;

        /// <summary>
        /// CardID.Undefined means no card is linked; UpdateView and UpdatQualityValue then leave
        /// the card widgets as they are.
        /// </summary>
        public CardID LinkedCardID;
        /// <summary>
        /// Guards the View.OnClickEvent subscription so SelectCard is hooked at most once.
        /// </summary>
        private bool _clickEventAttached;
        private bool _selectedForGame;
        /// <summary>
        /// True after the first SelectCard. It makes the next click open the upgrade window and
        /// lets UpdateView refresh the Info and Upgrade buttons. DeSelectCard clears it.
        /// </summary>
        private bool _selectedInAlbum;
        /// <summary>
        /// Level shown for opponent cards; 0 or less hides the level text.
        /// </summary>
        private int _opponentLevel;
        /// <summary>
        /// Assigned only in DetermineState's legendary album branch, and read for the legendary
        /// progress bar and the legendary upgrade count.
        /// </summary>
        private AlbumCardsStack _parentAlbumStack;
        /// <summary>
        /// When true, even the first click on an Active card skips the button panel and opens the
        /// upgrade window.
        /// </summary>
        public bool OnClickOpensUpgradeWindow;

        [Space(5)] 
        public float BeforeLevelSelOffset = 17;
        /// <summary>
        /// Defaults to true. The legendary unlock logic and the InTeam state apply only while it is
        /// set.
        /// </summary>
        public bool InAlbum = true;
        /// <summary>
        /// Starts as Locked. DetermineState recomputes it for the player's own cards, while the
        /// opponent path never changes it.
        /// </summary>
        public CardState State = CardState.Locked;

        /// <summary>
        /// Static, so one signal serves every card; listeners tell cards apart by the controller
        /// passed with it. It fires at the start of every SelectCard.
        /// </summary>
        private static readonly Signal<CardController> _signalOnCardClick = new Signal<CardController>();
        public static Signal<CardController> SignalOnCardClick { get { return _signalOnCardClick; } }

        /// <summary>
        /// Also static; it carries Use, Remove or SelectForGame together with the card that raised
        /// it.
        /// </summary>
        private static readonly Signal<CardController, CardAction> _signalOnCardAction = new Signal<CardController, CardAction>();
        public static Signal<CardController, CardAction> SignalOnCardAction { get { return _signalOnCardAction; } }

        /// <summary>
        /// -1 means no override; any value of 0 or above replaces the computed quality text.
        /// </summary>
        private int _qualityValueOverride = -1;
        /// <summary>
        /// Setting it rewrites the quality text at once through UpdatQualityValue, so
        /// View.QualityText must be assigned by then.
        /// </summary>
        public int QualityValueOverride
        {
            get { return _qualityValueOverride; }
            set
            {
                _qualityValueOverride = value;
                UpdatQualityValue();
            }
        }

        /// <summary>
        /// Requests this card sends out through SignalOnCardAction; it carries out none of them
        /// itself.
        /// </summary>
        public enum CardAction
        {
            Use,
            Remove,
            SelectForGame,
        }

        /// <summary>
        /// Reads false whenever the view or its button is missing, and writes are dropped in that
        /// case.
        /// </summary>
        public bool Interactable
        {
            get { return View != null && View.Button != null && View.Button.enabled; }
            set
            {
                if (View != null && View.Button != null)
                {
                    View.Button.enabled = value;
                }
            }
        }

        /// <summary>
        /// Subscriptions made here are undone in OnDisable, so toggling the object does not stack
        /// listeners. Info and Upgrade share one handler because both open the upgrade window.
        /// </summary>
        void OnEnable()
        {
            if (View != null)
            {

                // Opponent cards and after-level cards get no card click, so the view never calls
                // SelectCard for them.
                if (!OpponentCard && !InAfterLevel)
                {
                    AttachClickEvent();
                }

                if (View.InfoButton != null)
                {
                    View.InfoButton.onClick.AddListener(OnInfoUpgradeButtonClicked);
                }

                if (View.UpgradeButton != null)
                {
                    View.UpgradeButton.onClick.AddListener(OnInfoUpgradeButtonClicked);
                }

                if (View.UseButton != null)
                {
                    View.UseButton.onClick.AddListener(OnUseButtonClicked);
                }

                if (View.RemoveButton != null)
                {
                    View.RemoveButton.onClick.AddListener(OnRemoveButtonClicked);
                }
            }
        }

        void OnDisable()
        {
            if (View != null)
            {
                // DeattachClickEvent checks its own flag, so it does nothing when OnEnable skipped
                // attaching.
                DeattachClickEvent();

                if (View.InfoButton != null)
                {
                    View.InfoButton.onClick.RemoveListener(OnInfoUpgradeButtonClicked);
                }

                if (View.UpgradeButton != null)
                {
                    View.UpgradeButton.onClick.RemoveListener(OnInfoUpgradeButtonClicked);
                }

                if (View.UseButton != null)
                {
                    View.UseButton.onClick.RemoveListener(OnUseButtonClicked);
                }

                if (View.RemoveButton != null)
                {
                    View.RemoveButton.onClick.RemoveListener(OnRemoveButtonClicked);
                }
            }
        }

        /// <summary>
        /// Requires a non-null View. The flag stops a second subscription, which would run
        /// SelectCard twice per click and skip past the button panel straight to the upgrade
        /// window.
        /// </summary>
        public void AttachClickEvent()
        {
            if (!_clickEventAttached)
            {
                View.OnClickEvent += SelectCard;
                _clickEventAttached = true;
            }
        }

        public void DeattachClickEvent()
        {
            if (_clickEventAttached)
            {
                View.OnClickEvent -= SelectCard;
                _clickEventAttached = false;
            }
        }

        /// <summary>
        /// Must be called before LinkCard or UpdateView, because UpdateView reads OpponentCard to
        /// choose its path. For example, SetAsOpponentCard(5) followed by LinkCard(id) shows level
        /// 5.
        /// </summary>
        public void SetAsOpponentCard(int level)
        {
            _opponentLevel = level;
            OpponentCard = true;
        }

        /// <summary>
        /// An Undefined ID is ignored and the previous link stays. Otherwise the ID is stored and
        /// the view is rebuilt.
        /// </summary>
        public void LinkCard(CardID cardID)
        {
            if (cardID != CardID.Undefined)
            {
                UnlinkPlayer();

                LinkedCardID = cardID;
                UpdateView();
            }
        }

        /// <summary>
        /// Rebuilds the view for the current ID; it does nothing when that ID is Undefined.
        /// </summary>
        public void LinkSelf()
        {
            LinkCard(LinkedCardID);
        }

        //Only removes link to player in card. DOES NOT DISEMBLE CARD
        public void UnlinkPlayer()
        {
            LinkedCardID = CardID.Undefined;
        }

        /// <summary>
        /// Leaves the card widgets untouched when no card is linked or there is no view.
        /// </summary>
        public void UpdateView()
        {
            if (LinkedCardID != CardID.Undefined && View != null)
            {
                var definition = LeveledCardPresets.Instance.GetCardDefinition(LinkedCardID);
                View.AvatarController.SetPlayer(definition.AvatarDefinition);
                if (View.CardBackground != null)
                {
                    View.CardBackground.sprite = LeveledCardPresets.Instance.GetBackgroundSprite(definition.RarityTag);
                }
                if (!OpponentCard)
                {
                    var player = Card.GetCachedCard(LinkedCardID);
                    // DetermineState must run first, because SetState only reads the State it
                    // computes.
                    DetermineState(player.Data, definition);
                    SetState(player);
                }
                else
                {
                    // Opponent cards skip the state logic and show the definition with the stored
                    // level.
                    SetState(definition, _opponentLevel);    
                }
            }

            // Keeps an already selected card's action buttons in step with the new upgrade status,
            // using the same rules as SelectCard. For example, ReadyToUpgrade true and MaxLevel
            // false hides Info and shows Upgrade.
            if (State == CardState.Active && _selectedInAlbum)
            {
                if (View.InfoButton != null)
                {
                    View.InfoButton.gameObject.SetActive(!ReadyToUpgrade);
                }

                if (View.UpgradeButton != null)
                {
                    View.UpgradeButton.gameObject.SetActive(ReadyToUpgrade && !MaxLevel);
                }
            }
        }

        /// <summary>
        /// Shows the empty, not-found look. It changes only widgets, never State or any flag.
        /// </summary>
        public void SetDefaultState()
        {
            if (View.ShadowImage != null)
            {
                View.ShadowImage.gameObject.SetActive(true);
            }
            if (View.QualityText != null)
            {
                View.QualityText.gameObject.SetActive(false);
            }
            if (View.LevelTextGO != null)
            {
                View.LevelTextGO.SetActive(false);
            }
            if (View.ProgressBar != null)
            {
                View.ProgressBar.gameObject.SetActive(false);
            }
            if (View.NotFoundGO != null)
            {
                View.NotFoundGO.gameObject.SetActive(true);
            }
            if (View.Selector != null)
            {
                View.Selector.gameObject.SetActive(false);
            }
            if (View.ButtonsRoot != null)
            {
                View.ButtonsRoot.SetActive(false);
            }

            if (View.ClassImage != null)
            {
                View.ClassImage.gameObject.SetActive(false);
            }

            if (View.InTeamImage != null)
            {
                View.InTeamImage.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Shows the stat for the given position instead of the card's own class. For example,
        /// Midfielder shows the Speed stat at the card's current level, or at _opponentLevel for
        /// opponents. Any position outside the four handled ones throws in GetQualityForPosition.
        /// </summary>
        public void OverrideQualityInfo(PlayerClassTag position)
        {
            if (View.ClassImage != null)
            {
                View.ClassImage.gameObject.SetActive(true);
                View.ClassImage.sprite = LeveledCardPresets.Instance.GetPlayerClassSprite(position);
            }

            if (View.QualityText != null)
            {

                if (!OpponentCard)
                {
                    var player = Card.GetCachedCard(LinkedCardID);

                    View.QualityText.text = GetQualityForPosition(CardUpgradeConstants.GetLevelStats(player, player.Data.Level), position).ToString();
                }
                else
                {
                    View.QualityText.text = GetQualityForPosition(CardUpgradeConstants.GetLevelStats(LinkedCardID, _opponentLevel), position).ToString();
                }

                View.QualityText.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Selects the card through CardUtils and announces SelectForGame only once, until
        /// DeselectCardForGame clears the flag.
        /// </summary>
        public void SelectCardForGame()
        {
            if (!_selectedForGame)
            {
                CardUtils.SelectCard(LinkedCardID);
                _signalOnCardAction.Dispatch(this, CardAction.SelectForGame);
                _selectedForGame = true;
            }
        }

        public void DeselectCardForGame()
        {
            _selectedForGame = false;
        }

        /// <summary>
        /// Branch order matters. A legendary album card that is not in the team is handled first,
        /// and every other card falls through to the owned, unlocked and locked checks.
        /// </summary>
        void DetermineState(CardData cardData, CardDefinition cardDefinition)
        {
            if (cardDefinition.RarityTag == PlayerRarityTag.Legendary)
            {
                LegendaryCard = true;
            }

            // A legendary card that is in the team, outside the album, or an opponent's takes the
            // ordinary branches below.
            if (LegendaryCard && !IsInTeam() && InAlbum && !OpponentCard)
            {
                InTeam = false;
                _parentAlbumStack = GetComponentInParent<AlbumCardsStack>();
                // Without an AlbumCardsStack parent, State keeps whatever value it had before.
                if (_parentAlbumStack != null)
                {
                    // The stack's upgrade count gates the legendary card. For example, with a
                    // threshold of 5, five upgrades make it Active and four leave it at
                    // NonActiveLegendary.
                    if (_parentAlbumStack.GetNumOfUpgrades() >= CardUpgradeConstants.UpgradesToLegendaryNeeded)
                    {
                        // The unlock, the grant of one card and the analytics event happen only
                        // while the card is neither unlocked nor owned, so later refreshes do not
                        // repeat them.
                        if (!cardData.Unlocked && !cardData.Owned)
                        {
                            CardUtils.UnlockCard(LinkedCardID);
                            CardUtils.AddCards(LinkedCardID, 1, true);
                            GAWrapper.Instance.LogLegendaryCardUnlock(LinkedCardID.ToString());
                        }

                        State = CardState.Active;
                    }
                    else
                    {
                        State = CardState.NonActiveLegendary;
                    }
                }                
            }
            else if (cardData.Unlocked && cardData.Owned)
            {
                // InTeam is refreshed on this path and in the legendary branch. SelectCard later reads it to choose
                // between the Use and Remove buttons.
                InTeam = IsInTeam();
                // The InTeam state is used only in the album and never on the after-level screen;
                // elsewhere a team card shows as Active.
                if (InTeam && InAlbum && !InAfterLevel)
                {
                    State = CardState.InTeam;
                }
                else
                {
                    State = CardState.Active;
                }
            }
            else if (cardData.Unlocked && !cardData.Owned)
            {
                State = CardState.NonActive;    
            }
            else if(!cardData.Unlocked)
            {
                State = CardState.Locked;
            }
        }

        /// <summary>
        /// Switches the view widgets according to State. Each branch sets only the widgets it names
        /// and leaves the rest as earlier calls left them.
        /// </summary>
        void SetState(Card player)
        {
            if (State == CardState.Active)
            {
                if (View.ShadowImage != null)
                {
                    View.ShadowImage.gameObject.SetActive(false);
                }

                if (View.ClassImage != null)
                {
                    View.ClassImage.gameObject.SetActive(true);
                    View.ClassImage.sprite = LeveledCardPresets.Instance.GetPlayerClassSprite(player.Definition.ClassTag);
                }

                if (View.QualityText != null)
                {
                    View.QualityText.text = GetQualityForPosition(CardUpgradeConstants.GetLevelStats(player, player.Data.Level), player.Definition.ClassTag).ToString();
                    View.QualityText.gameObject.SetActive(true);
                }
                if (View.LevelTextGO != null)
                {
                    View.LevelTextGO.SetActive(true);
                }

                if (View.ProgressBar != null)
                {
                    // Example: at level 2, owning 7 cards when level 3 needs 10 gives a 7/10 bar
                    // and ReadyToUpgrade false; owning 12 sets it to true.
                    if (CardUpgradeConstants.IsUpgradable(player))
                    {
                        int currentNumOfCardsOwned = player.Data.NumOfCardsOwned;
                        int neededNumOfCardsOwned = CardUpgradeConstants.GetNeededCardsForLevelUpgrade(player.Data.Level + 1);
                        View.ProgressBar.SetupProgressBar(currentNumOfCardsOwned, neededNumOfCardsOwned);
                        ReadyToUpgrade = currentNumOfCardsOwned >= neededNumOfCardsOwned;
                    }
                    else
                    {
                        //set progress bar to max;
                        View.ProgressBar.SetProgressBarToMax();
                        ReadyToUpgrade = false;
                        // MaxLevel is set only here, and it hides the Upgrade button in SelectCard
                        // and UpdateView.
                        MaxLevel = true;
                    }
                    View.ProgressBar.gameObject.SetActive(true);
                }
                // Legendary widgets are hidden, so a legendary card that has just become Active
                // drops its lock and its upgrade-count bar.
                if (View.ProgressBarLegendary != null) View.ProgressBarLegendary.gameObject.SetActive(false);
                if (View.LockGOLegendary != null) View.LockGOLegendary.SetActive(false);
                if (View.NotFoundGO != null)
                {
                    View.NotFoundGO.gameObject.SetActive(false);
                }

                if (View.LevelNumText != null)
                {
                    View.LevelNumText.text = player.Data.Level.ToString();
                }

                if (View.LockGO != null) View.LockGO.gameObject.SetActive(false);

                if (View.InTeamImage != null)
                {
                    View.InTeamImage.gameObject.SetActive(false);
                }
            }
            else if (State == CardState.NonActive)
            {
                // NonActive means unlocked but not owned; the card is drawn shadowed, with the
                // not-found marker and no stats.
                if (View.ShadowImage != null)
                {
                    View.ShadowImage.gameObject.SetActive(true);
                }
                if (View.QualityText != null)
                {
                    View.QualityText.gameObject.SetActive(false);
                }
                if (View.LevelTextGO != null)
                {
                    View.LevelTextGO.SetActive(false);
                }
                if (View.ProgressBar != null)
                {
                    View.ProgressBar.gameObject.SetActive(false);
                }
                if (View.NotFoundGO != null)
                {
                    View.NotFoundGO.gameObject.SetActive(true);
                }
            }
            else if (State == CardState.NonActiveLegendary)
            {
                // NonActiveLegendary shows how far the album stack is towards the legendary
                // threshold, for example 3 of 5 upgrades.
                if (View.ShadowImage != null)
                {
                    View.ShadowImage.gameObject.SetActive(true);
                }
                if (View.QualityText != null)
                {
                    View.QualityText.gameObject.SetActive(false);
                }
                if (View.LevelTextGO != null)
                {
                    View.LevelTextGO.SetActive(false);
                }

                if (View.ProgressBarLegendary != null)
                {
                    View.ProgressBarLegendary.gameObject.SetActive(true);
                    // DetermineState assigns this state only after finding the parent stack, so
                    // _parentAlbumStack is set here.
                    View.ProgressBarLegendary.SetupProgressBar(_parentAlbumStack.GetNumOfUpgrades(), CardUpgradeConstants.UpgradesToLegendaryNeeded);
                }

                if (View.LockGOLegendary != null)
                {
                    View.LockGOLegendary.SetActive(true);
                }

                if (View.NotFoundGO != null)
                {
                    View.NotFoundGO.gameObject.SetActive(false);
                }
            }
            else if (State == CardState.Locked)
            {
                // Locked shows the lock icon, hides the not-found marker, and fills the campaign
                // text that tells where the card becomes available.
                if (View.ShadowImage != null)
                {
                    View.ShadowImage.gameObject.SetActive(true);
                }
                if (View.QualityText != null)
                {
                    View.QualityText.gameObject.SetActive(false);
                }
                if (View.LevelTextGO != null)
                {
                    View.LevelTextGO.SetActive(false);
                }
                if (View.ProgressBar != null)
                {
                    View.ProgressBar.gameObject.SetActive(false);
                }
                if (View.NotFoundGO != null)
                {
                    View.NotFoundGO.gameObject.SetActive(false);
                }
                if (View.LockGO != null)
                {
                    View.LockGO.gameObject.SetActive(true);
                }

                if (View.OpenFromCmp != null)
                {
                    var cardDifinition = player.Definition;
                    if (cardDifinition != null)
                    {
                        View.OpenFromCmp.text = cardDifinition.AvailableFromCampaign.ToString();
                    }
                }
            }
            else
            {
                // Among the states DetermineState produces, only InTeam reaches this branch. Stats
                // are shown with the team badge, and the progress bar is hidden.
                if (View.ShadowImage != null)
                {
                    View.ShadowImage.gameObject.SetActive(true);
                }
                if (View.ClassImage != null)
                {
                    View.ClassImage.gameObject.SetActive(true);
                    View.ClassImage.sprite = LeveledCardPresets.Instance.GetPlayerClassSprite(player.Definition.ClassTag);
                }

                if (View.QualityText != null)
                {
                    View.QualityText.text = GetQualityForPosition(CardUpgradeConstants.GetLevelStats(player, player.Data.Level), player.Definition.ClassTag).ToString();
                    View.QualityText.gameObject.SetActive(true);
                }
                if (View.LevelTextGO != null)
                {
                    View.LevelTextGO.SetActive(true);
                }
                if (View.ProgressBar != null)
                {
                    View.ProgressBar.gameObject.SetActive(false);
                }
                if (View.NotFoundGO != null)
                {
                    View.NotFoundGO.gameObject.SetActive(false);
                }

                if (View.InTeamImage != null)
                {
                    View.InTeamImage.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Opponent rendering: the class icon and level come from the given values and no shadow is
        /// shown. The quality text and the progress bar are not touched.
        /// </summary>
        void SetState(CardDefinition cardDefinition, int level)
        {
            if (View.ShadowImage != null)
            {
                View.ShadowImage.gameObject.SetActive(false);
            }

            if (View.ClassImage != null)
            {
                View.ClassImage.gameObject.SetActive(true);
                View.ClassImage.sprite = LeveledCardPresets.Instance.GetPlayerClassSprite(cardDefinition.ClassTag);
            }

            if (View.LevelTextGO != null)
            {
                View.LevelTextGO.SetActive(true);
            }
            if (View.NotFoundGO != null)
            {
                View.NotFoundGO.gameObject.SetActive(false);
            }

            if (View.LevelNumText != null)
            {
                // A level of 0 or less hides both the number and its container, so an opponent set
                // up with level 0 shows no level.
                if (level > 0)
                {
                    View.LevelNumText.enabled = true;
                    View.LevelNumText.text = level.ToString();
                }
                else
                {
                    View.LevelNumText.enabled = false;
                    if (View.LevelTextGO != null)
                    {
                        View.LevelTextGO.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Maps a class to the stat that represents it: Attack and Defense to their own stats,
        /// Midfielder to Speed, and GoalKeeper to Goal. Any other tag throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        int GetQualityForPosition(CardUpgradeConstants.LevelStats stats, PlayerClassTag position)
        {
            switch (position)
            {
                case PlayerClassTag.Attack:
                    return stats.Attack;
                case PlayerClassTag.Defense:
                    return stats.Defense;
                case PlayerClassTag.Midfielder:
                    return stats.Speed;
                case PlayerClassTag.GoalKeeper:
                    return stats.Goal;
                default:
                    throw new ArgumentOutOfRangeException("position");
            }
        }

        /// <summary>
        /// Ignores the change type and rebuilds the whole view.
        /// </summary>
        void OnPlayerChanged(Card player, CardChangeType changeType)
        {
            UpdateView();
        }

        /// <summary>
        /// Unlike most methods here, it does not null-check View.QualityText. An override of 0 or
        /// more wins; with -1 the quality comes from CardQualityUtils, and with no linked card the
        /// text is left unchanged.
        /// </summary>
        void UpdatQualityValue()
        {
            if (QualityValueOverride >= 0)
            {
                View.QualityText.text = QualityValueOverride.ToString();
            }
            else if (LinkedCardID != CardID.Undefined)
            {
                View.QualityText.text = CardQualityUtils.GetPlayerQuality(LinkedCardID).ToString();
            }
        }

        /// <summary>
        /// Acts only on a selected card. The NewCard flag and the action signals are left
        /// untouched.
        /// </summary>
        public void DeSelectCard()
        {
            if (_selectedInAlbum)
            {
                _selectedInAlbum = false;

                if (View.ButtonsRoot != null && View.ButtonsRoot.activeInHierarchy)
                {
                    View.ButtonsRoot.SetActive(false);
                }

                if (View.Selector != null)
                {
                    View.Selector.SetActive(false);
                }
            }
        }

        public void SelectCard()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
            // The click signal is sent before any check, so every click is announced whatever the
            // card's state.
            _signalOnCardClick.Dispatch(this);

            // The first click on an Active card opens the button panel. A later click, a card in
            // any other state such as Locked, NonActive or InTeam, or OnClickOpensUpgradeWindow
            // opens the upgrade window instead.
            if (State == CardState.Active && !_selectedInAlbum && !OnClickOpensUpgradeWindow)
            {
                if (View.ButtonsRoot != null)
                {
                    View.ButtonsRoot.SetActive(true);
                }

                if (View.InfoButton != null)
                {
                    View.InfoButton.gameObject.SetActive(!ReadyToUpgrade);
                }

                if (View.UpgradeButton != null)
                {
                    View.UpgradeButton.gameObject.SetActive(ReadyToUpgrade && !MaxLevel);
                }

                if (View.UseButton != null)
                {
                    // Use shows only for cards that are not in the team.
                    View.UseButton.gameObject.SetActive(!InTeam);
                }

                if (View.RemoveButton != null)
                {
                    // Remove needs the card to be in the team, no level screen, and more than one
                    // occupied slot, so a team of one keeps its last card. For example, one
                    // occupied slot hides the button.
                    View.RemoveButton.gameObject.SetActive(InTeam && !InBeforeLevel && !InAfterLevel
                        && CardUtils.GetNumOfOccupiedTeamSlots() > 1);
                }

                if (View.Selector != null)
                {
                    View.Selector.SetActive(true);
                }

                // The first reveal clears the new-card flag and then calls
                // GlobalData.LeveledCardsDS.Save.
                var cardData = CardData.GetCachedCardData(LinkedCardID);
                if (cardData != null && cardData.NewCard)
                {
                    cardData.NewCard = false;
                    GlobalData.LeveledCardsDS.Save();
                }
            }
            else
            {
                OpenUpgradeWindow();
            }
            // Set on both paths, so the second click on an Active card goes to the upgrade window
            // until DeSelectCard runs.
            _selectedInAlbum = true;
        }

        private void OnInfoUpgradeButtonClicked()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
            OpenUpgradeWindow();
        }

        /// <summary>
        /// Hides the button panel before announcing Use; _selectedInAlbum stays true.
        /// </summary>
        private void OnUseButtonClicked()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
            if (View.ButtonsRoot != null) 
            {
                View.ButtonsRoot.SetActive(false);
            }

            _signalOnCardAction.Dispatch(this, CardAction.Use);
        }

        /// <summary>
        /// Unlike Use, this leaves the button panel visible.
        /// </summary>
        private void OnRemoveButtonClicked()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
            _signalOnCardAction.Dispatch(this, CardAction.Remove);
        }

        /// <summary>
        /// True when the linked ID fills any of the four campaign team slots.
        /// </summary>
        private bool IsInTeam()
        {
            if (GlobalData.CampaignGlobalData.AttackerEnumID == LinkedCardID || GlobalData.CampaignGlobalData.DefenderEnumID == LinkedCardID
                || GlobalData.CampaignGlobalData.MidfielderEnumID == LinkedCardID || GlobalData.CampaignGlobalData.GoalKeeperEnumID == LinkedCardID)
            {
                return true;    
            }

            return false;
        }

        public void OpenUpgradeWindow()
        {
            // Non-legendary cards pass false and an upgrade count of 0.
            if (!LegendaryCard)
            {
                Game.WindowMgr.OpenWindow(WindowID.UpgradeWindow, WindowManager.GetParentWindowDetail(gameObject), new UpgradeCardInfoWrapper(LinkedCardID, false, 0));
            }
            else
            {
                // In the team, or without a parent album stack, the legendary upgrade count passed is 0. Otherwise
                // _parentAlbumStack is read, which DetermineState sets only for legendary album
                // cards that are not in the team.
                Game.WindowMgr.OpenWindow(WindowID.UpgradeWindow, WindowManager.GetParentWindowDetail(gameObject), new UpgradeCardInfoWrapper(LinkedCardID, true, (InTeam || _parentAlbumStack == null) ? 0 : _parentAlbumStack.GetNumOfUpgrades()));
            }
        }
    }
}
