/*
 * Runs once at startup from Start. It initializes the analytics wrapper and starts music, then
 * applies the one-shot double-coins flag and counts the app open. On a first run, detected by zero
 * owned cards, it grants and selects the default cards and unlocks the first campaign's cards. On
 * every run it makes sure the second default card is owned. Finally it opens either the first-run
 * screen or the regular initial screen, depending on whether any match has been played.
 */
using System;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using static Assets.Scripts.Core.Game;
using Assets.Scripts.Core.View.Screen;
using Assets.Scripts.Data.Cards;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.Objects.LeveledCards.Presets;
using Assets.Scripts.Screens.LevelScreen;
using Assets.Scripts.SoccerMatchManager;
using Assets.Scripts.Utils.Analytics;
using UnityEngine;

namespace Assets.Scripts.Data
{
    public class GameInitialization : MonoBehaviour
    {
        [Serializable]
        public enum ScreenType
        {
            Tutorial,
            CurrentMatch,
            Album,
            Rewards,
            Campaign,
        }

        public CardID CardID;

        #region TutorialSettings

        [Header("Tutorial")]
        public LevelGraphicPreset TutorialGraphicPreset;
        public PowerUpPreset TutorialPowerUpPreset;

        #endregion

        public bool UsePlayerBox = true;
        public Core.Dough.CurrencyID CurrencyID = Core.Dough.CurrencyID.PlayerBox1;

        [Header("ScreenIDs")]
        public ScreenType FirstRunInitialScreen = ScreenType.CurrentMatch;
        public ScreenType InitialScreen = ScreenType.Campaign;

        private void Start()
        {
            Singleton<GAWrapper>.Instance.Init();

            // The crossfade duration is set to zero before the first Play call.
            SoundManager.SetCrossDuration(0.0f);
            SoundManager.Play(SoundModel.Instance.Music);

            // A one-shot flag: it sets the multiplier to 2 and clears itself. The single Save
            // below persists this together with AppOpenCount.
            if (GlobalData.ApplicationData.DoubleCoins)
            {
                GlobalData.ApplicationData.CoinsMultiplier = 2;
                GlobalData.ApplicationData.DoubleCoins = false;
            }

            ++GlobalData.ApplicationData.AppOpenCount;
            GlobalData.ApplicationDS.Save();

            // No owned cards means a first run. The default card is unlocked, given once, selected
            // and stored in the first position ID; the second default card is granted too.
            if (Singleton<LeveledCardPresets>.Instance.GetNumOfOwnedCards() == 0)
            {
                // first run
                CardID initialCardID = CardIDUtils.ToEnum(CardIDUtils.Default);
                CardUtils.UnlockCard(initialCardID);
                CardUtils.AddCards(initialCardID, 1, true);
                CardUtils.SelectCard(initialCardID);

                CardUtils.UnlockCard(CardIDUtils.ToEnum(CardIDUtils.DefaultSecond));
                CardUtils.AddCards(CardIDUtils.ToEnum(CardIDUtils.DefaultSecond), 1, true);

                // The enum setter also refreshes the serialized string before the campaign data is
                // saved.
                GlobalData.CampaignGlobalData.AttackerEnumID = initialCardID;
                GlobalData.CampaignGlobalDS.Save();

                // A failure here is only logged, and startup continues.
                if (!CardUtils.UnlockCardsForNewCampaign(1))
                {
                    Debug.LogError("Cannot unlock new cards!");
                }
            }

            // Runs on every start, so the second default card becomes owned even when the
            // first-run branch is skipped.
            CardData secondSelectedCard = CardData.GetCachedCardData(CardIDUtils.ToEnum(CardIDUtils.DefaultSecond));
            if ((secondSelectedCard != null) && (!secondSelectedCard.Owned))
            {
                CardUtils.UnlockCard(CardIDUtils.ToEnum(CardIDUtils.DefaultSecond));
                CardUtils.AddCards(CardIDUtils.ToEnum(CardIDUtils.DefaultSecond), 1, true);
            }

            // For example, MatchesPlayed 0 selects FirstRunInitialScreen (CurrentMatch by
            // default), and MatchesPlayed 3 selects InitialScreen (Campaign by default).
            ScreenType initialScreen = GlobalData.StatsData.MatchesPlayed > 0
                ? InitialScreen
                : FirstRunInitialScreen;
            switch (initialScreen)
            {
                case ScreenType.Tutorial:
                    // The tutorial settings are passed as the single element of the screen's
                    // argument array.
                    ScreenMgr.ChangeScreen(ScreenIDs.LEVEL_SCREEN, new object[] { GetTutorialLevelSettings() });
                    break;
                case ScreenType.CurrentMatch:
                    SoccerCampaignsManager.Instance.StartCurrentMatch();
                    break;
                case ScreenType.Album:
                    ScreenMgr.ChangeScreen(ScreenIDs.ALBUM_SCREEN);
                    break;
                case ScreenType.Rewards:
                    ScreenMgr.ChangeScreen(ScreenIDs.REWARDS_SCREEN);
                    break;
                case ScreenType.Campaign:
                    ScreenMgr.ChangeScreen(ScreenIDs.CAMPAIGN_SCREEN);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Builds the tutorial match. Card 1 is a fixed Lion controlled by AI, with quality 10 and
        /// no shields. Card 2 is the player's currently selected card on Channel1. Its quality and
        /// maximum shields come from CardQualityUtils, and its shields come from currency.
        /// </summary>
        private LevelSettings GetTutorialLevelSettings()
        {
            var levelSettings = new LevelSettings();
            levelSettings.GraphicPreset = TutorialGraphicPreset;
            levelSettings.PowerUpPreset = TutorialPowerUpPreset;

            CardID card1ID = CardID.Lion;
            CardID card2ID = GlobalData.CampaignGlobalData.CurrentLeveledCardID;

            int card1Quality = 10;
            int card2Quality = CardQualityUtils.GetPlayerQuality(card2ID);

            levelSettings.MatchTime = 0;
            levelSettings.MaxActivePowerUps = 0;
            levelSettings.Card1Setup.ControlType = PlayerControlType.AI;
            levelSettings.Card2Setup.ControlType = PlayerControlType.Channel1;
            levelSettings.Card1Setup.CardID = card1ID;
            levelSettings.Card2Setup.CardID = card2ID;
            // The chained assignment gives OriginalQuality and Quality the same starting value.
            levelSettings.Card1Setup.OriginalQuality = levelSettings.Card1Setup.Quality = card1Quality;
            levelSettings.Card2Setup.OriginalQuality = levelSettings.Card2Setup.Quality = card2Quality;
            levelSettings.Card1Setup.ShieldProviderType = Objects.PowerUp.ShieldDataProvider.ProviderType.PresetValue;
            levelSettings.Card1Setup.ShieldPresetValue = 0;
            levelSettings.Card1Setup.MaxShields = 0;
            levelSettings.Card2Setup.ShieldProviderType = Objects.PowerUp.ShieldDataProvider.ProviderType.Currency;
            levelSettings.Card2Setup.ShieldPresetValue = 0;
            levelSettings.Card2Setup.MaxShields = CardQualityUtils.GetPlayerMaxShields(card2ID);
            levelSettings.IsTutorial = true;

            return levelSettings;
        }
    }
}
