/*
 * Campaign match view setters: stars as a list of flags, plus locked and latest state.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Screens.CampaignScreen.Display
{
    public interface ICampaignMatchDisplay
    {
        void SetStars(List<bool> stars);
        void SetLockedState(bool locked);
        void SetLatestState(bool latest);
    }
}
