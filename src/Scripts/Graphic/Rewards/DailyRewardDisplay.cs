using UnityEngine;

namespace Assets.Scripts.Graphic.Rewards
{
    /// <summary>
    /// The daily income panel of the stadium screen; the stadium controller only shows or hides
    /// its object (DailyRewardGO).
    /// </summary>
    public class DailyRewardDisplay : MonoBehaviour
    {
    }
}
