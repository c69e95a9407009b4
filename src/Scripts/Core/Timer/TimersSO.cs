/*
 * The serializable root of the timer save, whose list PersistentTimerManager reads and changes;
 * WriteDefaults starts a fresh save with no timers.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Saving;

namespace Assets.Scripts.Core.Timer
{
    /// <summary>
    /// The saved timers, running and expired.
    /// </summary>
    [Serializable]
    public class TimersSO : ASaveObject
    {
        public List<TimerInfoSO> Timers = new List<TimerInfoSO>();

        public override void WriteDefaults()
        {
            Timers = new List<TimerInfoSO>();
        }
    }
}
