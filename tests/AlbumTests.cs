using System;
using System.Linq;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.View.Screen;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Data.Cards;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.Objects.LeveledCards.Presets;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Navigation between screens, the album's team (select, Use, Remove) and the card upgrade window.
    /// </summary>
    public class AlbumTests : IDisposable
    {
        private readonly string _saveDir;

        public AlbumTests()
        {
            _saveDir = Saves.NewDir();
            Start();
        }

        /// <summary>
        /// The album leaves the screens as the program does, so its OnDisable takes its listeners off
        /// the static card signals, which Engine.Reset (no messages) would leave for the next test.
        /// </summary>
        public void Dispose()
        {
            LeaveAlbum();
            Engine.Reset();
        }

        private static void LeaveAlbum()
        {
            Scene album = SceneManager.GetSceneByName(ScreenIDs.ALBUM_SCREEN);
            if (album.IsValid())
            {
                foreach (GameObject root in album.GetRootGameObjects())
                {
                    root.SetActive(false);
                }
            }
        }

        /// <summary>
        /// A start of the program from the save folder, with a match already on record so that it opens on
        /// the Campaign screen (the first start plays a match). The first start grants Cat, in the attacker
        /// slot, and Rabbit.
        /// </summary>
        private void Start()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", _saveDir);
            Engine.Reset();
            GlobalData.StatsData.MatchesPlayed = 1;
            GlobalData.StatsDS.Save();
            Saves.TutorialsPlayed(_saveDir);
            HostSetup.Boot(_saveDir);
            Assert.Equal(ScreenIDs.CAMPAIGN_SCREEN, Game.ScreenMgr.CurrentScreenID);
        }

        /// <summary>The album, through the navigation bar.</summary>
        private static void OpenAlbum()
        {
            Tap("Navigation/Album");
            HostSetup.Wait(1.5f);
            Assert.Equal(ScreenIDs.ALBUM_SCREEN, Game.ScreenMgr.CurrentScreenID);
        }

        private static void Tap(string path)
        {
            Assert.True(HostSetup.Tap(path), "nothing to tap at " + path);
            HostSetup.Wait(0.5f);
        }

        private static string TextAt(string path)
        {
            GameObject go = HostSetup.Find(path);
            Assert.True(go != null, "nothing shown at " + path);
            return go.GetComponent<Text>().text;
        }

        private static bool Shown(string path)
        {
            return HostSetup.Find(path) != null;
        }

        private static CardID[] Team()
        {
            var team = GlobalData.CampaignGlobalData;
            return new[] { team.AttackerEnumID, team.MidfielderEnumID, team.DefenderEnumID, team.GoalKeeperEnumID };
        }

        // ------------------------------------------------------------------ jobs

        /// <summary>
        /// The screens with a builder so far are Campaign (the Play button), Album and Championship;
        /// Stadium and Rewards have none yet and are left out until their areas build them.
        /// </summary>
        [Fact]
        public void TheNavigationBarReachesEveryOtherScreenAndHighlightsTheCurrentOne()
        {
            var buttons = new System.Collections.Generic.Dictionary<string, string>
            {
                { ScreenIDs.CAMPAIGN_SCREEN, "Play" },
                { ScreenIDs.ALBUM_SCREEN, "Album" },
                { ScreenIDs.CHAMPIONSHIP_SCREEN, "Championship" },
            };
            Assert.True(Shown("Navigation/Play/Selected"));

            foreach (string from in buttons.Keys)
            {
                foreach (string to in buttons.Keys.Where(s => s != from))
                {
                    if (Game.ScreenMgr.CurrentScreenID != from)
                    {
                        Tap("Navigation/" + buttons[from]);
                        HostSetup.Wait(1.5f);
                    }
                    Tap("Navigation/" + buttons[to]);
                    HostSetup.Wait(1.5f);

                    Assert.Equal(to, Game.ScreenMgr.CurrentScreenID);
                    Assert.True(Shown("Navigation/" + buttons[to] + "/Selected"));
                    Assert.False(Shown("Navigation/" + buttons[from] + "/Selected"));
                }
            }
        }

        [Fact]
        public void TappingACardShowsItsStatsAgainstItsClassSlot()
        {
            OpenAlbum();
            int speed = CardUpgradeConstants.GetLevelStats(CardID.Rabbit).Speed;

            Tap("Stack/Rabbit");

            // Rabbit is a midfielder: the empty midfield slot lights up with what Rabbit would add.
            Assert.Equal("+" + speed, TextAt("Midfielder/Addition"));
            Assert.Equal("+" + speed, TextAt("TeamStats/Midfield/Addition"));
            Assert.True(HostSetup.Find("Midfielder/Slot").GetComponent<Button>().interactable);
            Assert.True(Shown("Stack/Rabbit/Buttons/Use"));
            Assert.True(Shown("Stack/Rabbit/Buttons/Info"));
            Assert.False(Shown("Stack/Rabbit/Buttons/Remove"));
        }

        [Fact]
        public void UsePutsTheCardIntoItsSlotAndTheOldOneGoesBackToTheAlbum()
        {
            CardUtils.UnlockAndAddCards(new System.Collections.Generic.List<CardAmount> { new CardAmount(CardID.Fox, 1) });
            OpenAlbum();
            Assert.True(Shown("Stack/Cat/InTeam"));

            Tap("Stack/Fox");
            Tap("Stack/Fox/Buttons/Use");

            Assert.Equal(new[] { CardID.Fox, CardID.Undefined, CardID.Undefined, CardID.Undefined }, Team());
            Assert.True(Shown("Stack/Fox/InTeam"));
            Assert.False(Shown("Stack/Cat/InTeam"));
            Assert.Equal(CardUpgradeConstants.GetLevelStats(CardID.Fox).Attack.ToString(), TextAt("TeamStats/Attack"));

            // The team is saved: a restart shows Fox in the attacker slot.
            LeaveAlbum();
            Start();
            OpenAlbum();
            Assert.Equal(CardID.Fox, GlobalData.CampaignGlobalData.AttackerEnumID);
            Assert.Equal(CardID.Fox, HostSetup.Find("Attacker/Card").GetComponent<Assets.Scripts.Graphic.LeveledCards.CardController>().LinkedCardID);
        }

        [Fact]
        public void TheNewCardArrowGoesToACardStillNewAfterAnotherIsSeen()
        {
            CardUtils.UnlockAndAddCards(new System.Collections.Generic.List<CardAmount> { new CardAmount(CardID.Dog, 1), new CardAmount(CardID.Fox, 1) });
            OpenAlbum();

            Tap("Stack/Fox");
            Assert.False(CardData.GetCachedCardData(CardID.Fox).NewCard);
            Tap("NewCardArrow");
            HostSetup.Wait(1f);

            Assert.False(CardData.GetCachedCardData(CardID.Dog).NewCard);
            Assert.False(Shown("NewCardArrow"));
        }

        [Fact]
        public void RemoveTakesACardOutOfTheTeam()
        {
            OpenAlbum();
            Tap("Stack/Rabbit");
            Tap("Stack/Rabbit/Buttons/Use");
            Assert.Equal(new[] { CardID.Cat, CardID.Rabbit, CardID.Undefined, CardID.Undefined }, Team());

            Tap("Midfielder/Card");
            Tap("Midfielder/Card/Buttons/Remove");

            Assert.Equal(new[] { CardID.Cat, CardID.Undefined, CardID.Undefined, CardID.Undefined }, Team());
            Assert.False(Shown("Midfielder/Card"));
            Assert.False(Shown("Stack/Rabbit/InTeam"));
            Assert.Equal("0", TextAt("TeamStats/Midfield"));
        }

        [Fact]
        public void InfoOpensTheUpgradeWindowWherePayingCoinsWithEnoughCopiesRaisesTheLevel()
        {
            CardUtils.AddCards(CardID.Cat, 1);
            int price = CardUpgradeConstants.GetUpgradeCoinPrice(CardID.Cat);
            Currency.Instance.AddCoins(price + 5);
            OpenAlbum();

            // Two copies are what level 2 needs: the card offers Upgrade in place of Info.
            Tap("Attacker/Card");
            Tap("Attacker/Card/Buttons/Upgrade");

            Assert.Equal(WindowID.UpgradeWindow, HostSetup.OpenWindows().Last().WindowId);
            Assert.Equal("1", TextAt("CardDetail/Level/Number"));
            Assert.Equal("2/2", TextAt("CardDetail/Progress/Cards"));
            Assert.Equal(price.ToString(), TextAt("Upgrade/Price"));

            Tap("Upgrade");

            Card cat = Card.GetCachedCard(CardID.Cat);
            Assert.Equal(2, cat.Data.Level);
            Assert.Equal(0, cat.Data.NumOfCardsOwned);
            Assert.Equal(5, Currency.Instance.GetCurrency(CurrencyID.Coins));
            Assert.Equal("2", TextAt("CardDetail/Level/Number"));

            // The "CardUpgraded" event has refreshed the team slot behind the window.
            Tap("Close");
            Assert.Empty(HostSetup.OpenWindows());
            Assert.Equal("2", TextAt("Attacker/Card/Level/Number"));
            Assert.Equal(CardUpgradeConstants.GetLevelStats(CardID.Cat).Attack.ToString(), TextAt("TeamStats/Attack"));
        }

        /// <summary>The upgrade rule's other half: copies enough, coins short by one.</summary>
        [Fact]
        public void AnUpgradeWithTooFewCoinsOpensTheShopOnItsCoinsTab()
        {
            CardUtils.AddCards(CardID.Cat, 1);
            OpenAlbum();
            Tap("Stack/Cat");
            Assert.Equal(WindowID.UpgradeWindow, HostSetup.OpenWindows().Last().WindowId);

            long price = CardUpgradeConstants.GetUpgradeCoinPrice(CardID.Cat);
            Currency.Instance.AddCoins(price - 1);

            Tap("Upgrade");

            Assert.Equal(WindowID.ShopWindow, HostSetup.OpenWindows().Last().WindowId);
            Assert.Equal(1, Card.GetCachedCard(CardID.Cat).Data.Level);
            Assert.Equal(2, Card.GetCachedCard(CardID.Cat).Data.NumOfCardsOwned);
            Assert.Equal(price - 1, Currency.Instance.Coins);
        }

        // ------------------------------------------------------------------ rules

        [Fact]
        public void EachClassHasOneSlot()
        {
            CardUtils.UnlockAndAddCards(new System.Collections.Generic.List<CardAmount> { new CardAmount(CardID.Dog, 1) });
            OpenAlbum();

            // Only the slot of the tapped card's class opens for it: Dog is a defender.
            Tap("Stack/Dog");
            Assert.True(HostSetup.Find("Defender/Slot").GetComponent<Button>().interactable);
            Assert.False(HostSetup.Find("Midfielder/Slot").GetComponent<Button>().interactable);
            Assert.False(Shown("Attacker/Card/Selector"));

            // Tapping its slot places it there; the attacker keeps its card.
            Tap("Defender/Slot");
            Assert.Equal(new[] { CardID.Cat, CardID.Undefined, CardID.Dog, CardID.Undefined }, Team());
        }

        [Fact]
        public void TheLastCardInTheTeamCannotBeRemoved()
        {
            OpenAlbum();
            Assert.Equal(1, CardUtils.GetNumOfOccupiedTeamSlots());

            Tap("Attacker/Card");

            Assert.True(Shown("Attacker/Card/Buttons/Info"));
            Assert.False(Shown("Attacker/Card/Buttons/Remove"));
        }

        [Fact]
        public void AnUpgradeNeedsTheCopiesWhateverTheCoins()
        {
            // Coins enough, copies short (1 of 2): no Upgrade button, the window shows it disabled.
            // (Copies enough and coins short: the shop test above.)
            Currency.Instance.AddCoins(100000);
            OpenAlbum();
            Tap("Stack/Cat");
            Assert.False(Shown("Upgrade"));
            Assert.True(Shown("Disabled"));
            Assert.Equal("1/2", TextAt("CardDetail/Progress/Cards"));
            Assert.Equal(1, Card.GetCachedCard(CardID.Cat).Data.Level);
        }
    }
}
