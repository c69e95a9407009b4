/*
 * Sets how a campaign match entry shows its stars, locked state and latest state.
 */
using System.Collections.Generic;

namespace Assets.ScriptsNew.Screens.CampaignScreen.Display
{
    public interface ICampaignMatchDisplay
    {
        void SetStars(List<bool> stars);
        void SetLockedState(bool locked);
        void SetLatestState(bool latest);
    }
}
