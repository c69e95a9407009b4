using UnityEngine;

namespace Assets.Scripts.Core.Timer
{
    /// <summary>
    /// Acts on expired timers that nobody has consumed yet: on enable for each one there is, and
    /// then for each timer that expires while enabled. Marking a timer consumed is left to
    /// OnConsume.
    /// </summary>
    public abstract class AConsumeTimersListener : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
            TimerManager.Instance.tm.OnRefreshSignal.AddListener(OnRefresh);
            TimerManager.Instance.tm.GetUnconsumedExpiredTimers(OnConsume);
        }

        protected virtual void OnDisable()
        {
            if (TimerManager.Instance != null)
            {
                TimerManager.Instance.tm.OnRefreshSignal.RemoveListener(OnRefresh);
            }
        }

        protected abstract void OnConsume(TimerInfoSO timer);

        private void OnRefresh(TimerRefreshEvent refreshEvent, TimerInfoSO timer)
        {
            if (refreshEvent == TimerRefreshEvent.Expired && !timer.IsConsumed)
            {
                OnConsume(timer);
            }
        }
    }
}
