/*
 * Checks the wallet and the wall-clock timers against a save folder of their own for each test.
 * The constructor makes the folder and calls Start, which points GAME_DATA_DIR at it, resets the
 * engine and creates a Currency and a TimerManager. The restart test calls Start a second time to
 * stand for a new launch over the same folder. A TimerController made with an ID that is already
 * saved is expected to come back with that timer's state. Dispose resets the engine and deletes
 * the folder.
 */
using System;
using System.IO;
using System.Threading;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Timer;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The wallet and the wall-clock timers: a spend beyond the balance, a restart from the same
    /// save folder, a timer running out.
    /// </summary>
    public class CurrencyTests : IDisposable
    {
        private readonly string _saveDir;

        public CurrencyTests()
        {
            // The Guid in "N" format is 32 hex digits with no dashes, so each test instance gets
            // its own folder and no save leaks between tests.
            _saveDir = Path.Combine(Path.GetTempPath(), "h6-currency-" + Guid.NewGuid().ToString("N"));
            Start();
        }

        public void Dispose()
        {
            Engine.Reset();
            Directory.Delete(_saveDir, true);
        }

        /// <summary>
        /// A new start of the game from the save folder: the wallet and the timers load from it.
        /// </summary>
        private void Start()
        {
            // The variable is set before the engine reset and before the components are created,
            // so they pick up this test's folder and not a previous one.
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", _saveDir);
            Engine.Reset();
            new GameObject("Currency").AddComponent<Currency>();
            new GameObject("Timers").AddComponent<TimerManager>();
        }

        private static TimerController NewTimer(string timerID)
        {
            TimerController timer = new GameObject("Timer").AddComponent<TimerController>();
            // The ID is the key under which the timer is saved, so a new timer made with the same
            // ID after a restart finds the saved state.
            timer.TimerID = timerID;
            return timer;
        }

        [Fact]
        public void SpendBeyondTheBalanceFailsAndChangesNothing()
        {
            Currency wallet = Currency.Instance;
            wallet.AddCurrency(CurrencyID.Diamonds, 30, true);
            long shown = wallet.GetDisplayValue(CurrencyID.Diamonds);
            int changes = 0;
            // The listener is added after the deposit of 30, so that deposit is not counted and
            // changes stays 0 only if the failed spend raised no signal.
            wallet.SignalOnCurrencyChange.AddListener((id, balance, diff, pos) => changes++);

            Assert.False(wallet.SpendCurrency(new CurrencyAmount(CurrencyID.Diamonds, 31)));
            Assert.False(wallet.HasEnoughCurrency(new CurrencyAmount(CurrencyID.Diamonds, 31)));

            Assert.Equal(30, wallet.Diamonds);
            Assert.Equal(shown, wallet.GetDisplayValue(CurrencyID.Diamonds));
            Assert.Equal(0, changes);

            // Spending exactly the balance succeeds: 30 - 30 = 0.
            Assert.True(wallet.SpendCurrency(CurrencyID.Diamonds, 30, true));
            Assert.Equal(0, wallet.Diamonds);
        }

        [Fact]
        public void BalancesAndARunningTimerSurviveARestart()
        {
            Currency.Instance.AddCurrencies(new[] { new CurrencyAmount(CurrencyID.Coins, 250), new CurrencyAmount(CurrencyID.Brick, 4) }, true);
            // The direct write is followed by Save, so after the restart the balance is expected
            // to be 250 - 50 = 200.
            Currency.Instance.Coins -= 50;
            Currency.Instance.Save();
            NewTimer("FreeChest1").StartTimer(3600, "slot2");
            // Not saved: gone after the restart.
            Currency.Instance.AddCoins(1000);

            Start();

            Assert.Equal(200, Currency.Instance.Coins);
            Assert.Equal(4, Currency.Instance.GetCurrency(CurrencyID.Brick));
            TimerController timer = NewTimer("FreeChest1");
            Assert.Equal(TimerController.TimerState.Running, timer.State);
            Assert.Equal("slot2", timer.TimerParam);
            // The range allows up to ten seconds of wall clock between the start and the check.
            Assert.InRange(timer.GetRemainingTimeInSeconds(), 3590, 3600);
        }

        [Fact]
        public void ATimerReportsExpiredOnceItsTimeHasPassed()
        {
            TimerController timer = NewTimer("short");
            TimerController.TimerState reported = TimerController.TimerState.Undefined;
            timer.SignalOnTimerStateChange.AddListener(state => reported = state);

            timer.StartTimer(0.3);
            // After one frame the 0.3 s timer is still running and is not yet expired in the timer
            // store.
            Engine.Frame();
            Assert.Equal(TimerController.TimerState.Running, timer.State);
            Assert.False(TimerManager.Instance.tm.IsTimerExpired("short"));

            // The timers run on the wall clock.
            Thread.Sleep(400);
            // The sleep of 400 ms ends 100 ms past the 0.3 s duration, and this frame is where the
            // expiry is noticed and the state signal fires.
            Engine.Frame();

            Assert.Equal(TimerController.TimerState.Expired, reported);
            Assert.True(TimerManager.Instance.tm.IsTimerExpired("short"));
            // The remaining time is expected to read zero, not a negative number, once the timer
            // is past its end.
            Assert.Equal(0, timer.GetRemainingTimeInSeconds());
        }
    }
}
