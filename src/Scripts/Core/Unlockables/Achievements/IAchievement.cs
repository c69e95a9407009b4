/*
 * Achievement contract built on IUnlockable: group membership, per-platform IDs, requirements, an
 * unlock step, claim state and a just-unlocked flag, with IsClaimable to test claiming.
 */
using System.Collections.Generic;
using Assets.Scripts.Graphic.LeveledCards;
using Assets.Scripts.Core.Unlockables.Requirements;

namespace Assets.Scripts.Core.Unlockables.Achievements
{
    public interface IAchievement : IUnlockable
    {
        List<AchievementGroup> Groups { get; set; }

        bool Claimed { get; set; }

        /// <summary>
        /// ID has no setter, unlike the per-platform IDs below it.
        /// </summary>
        string ID { get; }

        string AndroidID { get; set; }

        string AmazonID { get; set; }

        string IosID { get; set; }

        string WebID { get; set; }

        object Param { get; set; }

        void Unlock();
        bool JustUnlockedFlag { get; set; }

        ARequirement[] Requirements { get; }

        bool IsClaimable();
    }
}
