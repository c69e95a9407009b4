/*
 * Fills a card detail panel from a card id, the stats of the card's current level, the stats of
 * its next level if there is one, and an upgrade info wrapper. DisplayCard stores these inputs in
 * fields, records the id through SetCardID and then calls UpdateGraphic. UpdateGraphic reads the
 * card definition and the cached card data, then drives the level label, progress bars,
 * descriptions, localized texts, ribbon color, avatar and stat rows. Each stat row shows the
 * current value plus the next level's gain, and the row that matches the card's class is
 * highlighted. PlayUpgradeEndAnimation works on its own: it shows an animated image and hides it
 * again after one clip length.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Data.Cards;
using Assets.Scripts.Graphic.LeveledCards.Player;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.Objects.LeveledCards.Presets;
using Assets.Scripts.Screens.AlbumScreen;
using static Assets.Scripts.Windows.UpgradeCardController;
using I2.Loc;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Graphic.LeveledCards
{
    public class CardDetailController : MonoBehaviour
    {
        /// <summary>
        /// Set from outside before DisplayCard. When true, a card above level 0 gets its progress
        /// bar set to max instead of showing card counts, and the common description is not
        /// switched on.
        /// </summary>
        public bool MaxLevel { get; set; }

        /// <summary>
        /// Ribbon tints that GetRibbonColor picks from, one for each rarity tag.
        /// </summary>
        public Color CommonColor;
        public Color RareColor;
        public Color EpicColor;
        public Color LegendaryColor;

        [Space(5)]
        public Text LevelText;
        public GameObject LevelGO;
        public GameObject LegendaryFrame;

        /// <summary>
        /// LegendaryDescription is shown only for a legendary card at level 0. CommonDescription is
        /// switched on for a non-legendary card that is above level 0, not upgradable and not at
        /// max level.
        /// </summary>
        public GameObject LegendaryDescription;
        public GameObject CommonDescription;

        /// <summary>
        /// Bar of owned cards against the cards needed for the next level.
        /// </summary>
        public CardProgressBar ProgressBar;

        public Localize RarityLocalize;
        public Image RarityRibbon;
        public Localize NameLocalize;
        public Localize ClassLocalize;
        /// <summary>
        /// StrengtStat shows Attack, SpeedStat shows Speed, GoalkeepStat shows Goal and DefendStat
        /// shows Defense. MaxShieldsStat shows the shield count that is derived from Defense.
        /// </summary>
        public CardDetailStat StrengtStat;
        public CardDetailStat SpeedStat;
        public CardDetailStat GoalkeepStat;
        public CardDetailStat DefendStat;
        public CardDetailStat MaxShieldsStat;
        public PlayerAvatarController AvatarController;
        /// <summary>
        /// Needs an Animator on the same object. PlayUpgradeEndAnimation activates it and
        /// deactivates it once its clip length has passed.
        /// </summary>
        public Image UpgradeEndAnimation;
        public Image AbilityIcon;

        [Space(5)]
        public CardProgressBar ProgressBarLegendary;

        private int _currentLevel;
        private bool _upgradable;
        private UpgradeCardInfoWrapper _cardInfo;
        /// <summary>
        /// Null current stats stop DisplayCard before anything is drawn. Null next stats mean the
        /// card is not upgradable, so every stat gain shows 0.
        /// </summary>
        private CardUpgradeConstants.LevelStats _currentLevelStats;
        private CardUpgradeConstants.LevelStats _nextLevelStats;

        /// <summary>
        /// Changed only through SetCardID. A value of CardID.Undefined makes UpdateGraphic draw
        /// nothing.
        /// </summary>
        protected CardID CurrentCardID { get; private set; }

        #region Public methods

        /// <summary>
        /// All inputs are stored before the null check. A null currentStats therefore still
        /// overwrites the fields but leaves CurrentCardID and the graphics as they were. A null
        /// nextLevelStats marks the card as not upgradable.
        /// </summary>
        public void DisplayCard(CardID cardID, CardUpgradeConstants.LevelStats currentStats, CardUpgradeConstants.LevelStats nextLevelStats, int level, UpgradeCardInfoWrapper cardInfo)
        {
            _currentLevel = level;
            _currentLevelStats = currentStats;
            _nextLevelStats = nextLevelStats;
            _upgradable = nextLevelStats != null;
            _cardInfo = cardInfo;
            if (_currentLevelStats == null)
            {
                Debug.LogError("Cannot display currentStats!");
                return;
            }

            // SetCardID must run before UpdateGraphic, because UpdateGraphic reads CurrentCardID.
            // Subclasses can override either step.
            SetCardID(cardID);
            UpdateGraphic();
        }

        /// <summary>
        /// Returns the clip length in seconds so a caller can wait for it. Returns 0 when no
        /// animation image is assigned.
        /// </summary>
        public float PlayUpgradeEndAnimation()
        {
            float animLength = 0;
            if (UpgradeEndAnimation != null)
            {
                UpgradeEndAnimation.gameObject.SetActive(true);
                // Takes the length of the state that is currently playing on layer 0 of the
                // Animator.
                animLength = UpgradeEndAnimation.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length;
                StartCoroutine(PlayAnimAndDeactivate(animLength));
            }

            return animLength;
        }

        /// <summary>
        /// Waits in real time, so Time.timeScale does not stretch or pause the wait, and then hides
        /// the image.
        /// </summary>
        private IEnumerator PlayAnimAndDeactivate(float len)
        {
            yield return new WaitForSecondsRealtime(len);
            UpgradeEndAnimation.gameObject.SetActive(false);
        }

        #endregion

        #region Protected methods

        protected virtual void SetCardID(CardID cardID)
        {
            CurrentCardID = cardID;
        }

        /// <summary>
        /// Does nothing for CardID.Undefined. Each optional field is checked for null, so one prefab
        /// variant can leave parts of the panel unassigned.
        /// </summary>
        protected virtual void UpdateGraphic()
        {
            if (CurrentCardID != CardID.Undefined)
            {
                // Both lookups use CurrentCardID. cardData supplies the owned card count and the
                // level used by the progress bar.
                CardDefinition cardDefinition = Singleton<LeveledCardPresets>.Instance.GetCardDefinition(CurrentCardID);
                CardData cardData = CardData.GetCachedCardData(CurrentCardID);

                // What a level-0 card hides or a level-0 legendary card shows is put back first,
                // since the panel may have shown such a card before.
                if (ProgressBar != null)
                    ProgressBar.gameObject.SetActive(true);
                if (ProgressBarLegendary != null)
                    ProgressBarLegendary.gameObject.SetActive(false);
                if (LegendaryDescription != null)
                    LegendaryDescription.SetActive(false);

                if (LevelText != null)
                {
                    // Level 0 hides the whole level block. Any other level is written as text, so
                    // 3 becomes "3".
                    if (_currentLevel == 0)
                    {
                        LevelGO.SetActive(false);
                    }
                    else
                    {
                        LevelGO.SetActive(true);
                        LevelText.text = _currentLevel.ToString();
                    }
                }

                //no legendary
                if (!_cardInfo.IsLegendary)
                {
                    if (LegendaryFrame != null)
                        LegendaryFrame.SetActive(false);

                    if (ProgressBar != null)
                    {
                        // Level 0 hides the bar. Otherwise owned cards are compared with the count
                        // needed for the level after cardData.Level: at level 2, with 4 owned and
                        // 10 needed for level 3, the bar shows 4/10.
                        if (_currentLevel == 0)
                        {
                            ProgressBar.gameObject.SetActive(false);
                        }
                        else if (!MaxLevel)
                        {
                            ProgressBar.SetupProgressBar(cardData.NumOfCardsOwned, CardUpgradeConstants.GetNeededCardsForLevelUpgrade(cardData.Level + 1));
                        }
                        else
                        {
                            ProgressBar.SetProgressBarToMax();
                        }
                    }

                    if (CommonDescription != null)
                    {
                        // Hidden at level 0 or when an upgrade exists. When MaxLevel is set and no
                        // upgrade exists, it is left as it was.
                        if (_currentLevel == 0 || _upgradable)
                        {
                            CommonDescription.SetActive(false);
                        }
                        else if (!MaxLevel)
                        {
                            CommonDescription.SetActive(true);
                        }
                    }
                }

                //legendary
                else
                {
                    //legendary frame
                    if (LegendaryFrame != null)
                        LegendaryFrame.SetActive(true);

                    // If no legendary bar is assigned, nothing below changes the bars for a
                    // legendary card, so the card bar stays as it was reset above.
                    if (ProgressBarLegendary != null)
                    {
                        if (_currentLevel == 0)
                        {
                            if (LegendaryDescription != null)
                                LegendaryDescription.SetActive(true);

                            ProgressBar.gameObject.SetActive(false);
                            // Counts upgrades already done against UpgradesToLegendaryNeeded: 2 of
                            // 5 fills 40 percent and reads 2/5.
                            ProgressBarLegendary.SetupProgressBar(_cardInfo.NumOfUpgrades, CardUpgradeConstants.UpgradesToLegendaryNeeded);
                            ProgressBarLegendary.gameObject.SetActive(true);
                        }
                        else if (!MaxLevel)
                        {
                            // Above level 0, a legendary card uses the same owned-card bar as a
                            // non-legendary card.
                            ProgressBar.SetupProgressBar(cardData.NumOfCardsOwned, CardUpgradeConstants.GetNeededCardsForLevelUpgrade(cardData.Level + 1));
                        }
                        else
                        {
                            ProgressBar.SetProgressBarToMax();
                        }
                    }
                }

                if (NameLocalize != null)
                {
                    // Only the localization terms are set here; the Localize components turn them
                    // into displayed text.
                    NameLocalize.Term = cardDefinition.NameTerm.Term;
                }

                if (ClassLocalize != null)
                {
                    ClassLocalize.Term = Singleton<LeveledCardPresets>.Instance.GetPlayerClassTerm(cardDefinition.ClassTag).Term;
                }

                if (RarityLocalize != null)
                {
                    RarityLocalize.Term = Singleton<LeveledCardPresets>.Instance.GetPlayerRarityTerm(cardDefinition.RarityTag).Term;
                }

                if (RarityRibbon != null)
                {
                    RarityRibbon.color = GetRibbonColor(cardDefinition.RarityTag);
                }

                if (AvatarController != null)
                {
                    AvatarController.SetPlayer(cardDefinition.AvatarDefinition);
                }

                // Each stat row shows its current value and, if the card is upgradable, the next
                // level's gain. With Attack 40 now and 45 next, the row shows 40 with an addition
                // of 5; when the card is not upgradable, the addition is 0.
                if (StrengtStat != null)
                {
                    StrengtStat.SetValue(_currentLevelStats.Attack);
                    if (_upgradable)
                    {
                        StrengtStat.SetAddition(_nextLevelStats.Attack - _currentLevelStats.Attack);
                    }
                    else
                    {
                        StrengtStat.SetAddition(0);
                    }
                }

                if (SpeedStat != null)
                {
                    SpeedStat.SetValue(_currentLevelStats.Speed);
                    if (_upgradable)
                    {
                        SpeedStat.SetAddition(_nextLevelStats.Speed - _currentLevelStats.Speed);
                    }
                    else
                    {
                        SpeedStat.SetAddition(0);
                    }
                }

                if (GoalkeepStat != null)
                {
                    GoalkeepStat.SetValue(_currentLevelStats.Goal);
                    if (_upgradable)
                    {
                        GoalkeepStat.SetAddition(_nextLevelStats.Goal - _currentLevelStats.Goal);
                    }
                    else
                    {
                        GoalkeepStat.SetAddition(0);
                    }
                }

                if (DefendStat != null)
                {
                    DefendStat.SetValue(_currentLevelStats.Defense);
                    if (_upgradable)
                    {
                        DefendStat.SetAddition(_nextLevelStats.Defense - _currentLevelStats.Defense);
                    }
                    else
                    {
                        DefendStat.SetAddition(0);
                    }
                }

                if (MaxShieldsStat != null)
                {
                    // Shields are not stored in the stats. They come from Defense through
                    // GetShieldsForDefense, and the gain is the difference between the results for
                    // the next and the current Defense.
                    MaxShieldsStat.SetValue(CardUpgradeConstants.GetShieldsForDefense(_currentLevelStats.Defense));
                    if (_upgradable)
                    {
                        MaxShieldsStat.SetAddition(CardUpgradeConstants.GetShieldsForDefense(_nextLevelStats.Defense) - CardUpgradeConstants.GetShieldsForDefense(_currentLevelStats.Defense));
                    }
                    else
                    {
                        MaxShieldsStat.SetAddition(0);
                    }
                }

                if (AbilityIcon != null)
                {
                    AbilityIcon.sprite = Singleton<LeveledCardPresets>.Instance.GetAbilitySprite(cardDefinition.DefaultAbility);
                }

                // Runs last, so an unknown class tag throws only after everything else has been
                // drawn.
                SetHighligter(cardDefinition.ClassTag);
            }
        }

        /// <summary>
        /// Switches on the highlighter of the stat that matches the class: Attack goes to strength,
        /// Defense to defend, Midfielder to speed and GoalKeeper to goalkeep. Any other tag throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private void SetHighligter(PlayerClassTag cardClass)
        {
            switch (cardClass)
            {
                case PlayerClassTag.Attack:
                    if (StrengtStat != null) StrengtStat.HighlightStat();
                    break;
                case PlayerClassTag.Defense:
                    if (DefendStat != null) DefendStat.HighlightStat();
                    break;
                case PlayerClassTag.Midfielder:
                    if (SpeedStat != null) SpeedStat.HighlightStat();
                    break;
                case PlayerClassTag.GoalKeeper:
                    if (GoalkeepStat != null) GoalkeepStat.HighlightStat();
                    break;
                default:
                    throw new ArgumentOutOfRangeException("cardClass");
            }
        }
        /// <summary>
        /// Maps the rarity tag to its inspector color. Any other tag throws
        /// ArgumentOutOfRangeException, and the avatar, stats, ability icon and highlight steps of
        /// UpdateGraphic are then left undone.
        /// </summary>
        private Color GetRibbonColor(PlayerRarityTag cardRarity)
        {
            switch (cardRarity)
            {
                case PlayerRarityTag.Common:
                    return CommonColor;
                case PlayerRarityTag.Rare:
                    return RareColor;
                case PlayerRarityTag.Epic:
                    return EpicColor;
                case PlayerRarityTag.Legendary:
                    return LegendaryColor;
                default:
                    throw new ArgumentOutOfRangeException("cardRarity");
            }
        }

        #endregion
    }
}
