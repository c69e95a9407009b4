/*
 * Extends the timer manager with two inspector-assigned timers and static accessors for them. Each
 * accessor reads the TimerManager singleton, gives null when there is no instance, and otherwise
 * casts it to this class. The accessors therefore require that singleton to be this subclass; any
 * other TimerManager type makes the cast throw.
 */
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Data.Timers;
using strange.extensions.signal.impl;
using Assets.Scripts.Core;
using UnityEngine;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Screens.StadiumScreen;
using Assets.Scripts.Objects.Buldings;
using Assets.Scripts.Data;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Core.Helpers;

namespace Assets.Scripts.Timers
{
    public class QUAROVIOTimerManager : TimerManager
    {
        public StadiumDailyRewardTimer StadiumDailyRewardTimer;
        public LuckyWheelTimer LuckyWheelTimer;
        public static StadiumDailyRewardTimer StadiumDailyRewardTimerRef
        {
            get
            {
                return Singleton<TimerManager>.Instance != null ?
                    ((QUAROVIOTimerManager)Singleton<TimerManager>.Instance).StadiumDailyRewardTimer : null;
            }
        }

        public static LuckyWheelTimer LuckyWheelTimerRef
        {
            get
            {
                return Singleton<TimerManager>.Instance != null ?
                    ((QUAROVIOTimerManager)Singleton<TimerManager>.Instance).LuckyWheelTimer : null;
            }
        }

    }
}
