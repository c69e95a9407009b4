/*
 * Identifies each window the window manager can open.
 */
namespace Assets.Scripts.Core.View.Window
{
    public enum WindowID
    {
        /// <summary>
        /// NotImplemented is -1, outside the real windows, so a default WindowID is TestWnd at zero
        /// rather than NotImplemented.
        /// </summary>
        NotImplemented = -1,

        //place here comment UNIQUE_WINDOW if window can't be open twice
        TestWnd = 0,
        /// <summary>
        /// Members count up from TestWnd, so inserting one in the middle shifts the value of every
        /// later member.
        /// </summary>
        PreLevelWindow,
        AfterLevelWindow,
        ClaimBriefcaseWindow,
        UpgradeWindow,

        GlobalSettingsWindow,
        LevelSettingsWindow,
        ConfirmationWindow,
        LanguageWindow,
        ControlsWindow,
        ShopWindow,
        RateAppWindow,
        SingleOffer,
        BriefcaseSpeedup,
        CreditsWindow,
        BuildingWindow,
        DailyRewardWindow,
        BuildingsInfoWindow,
        SpecialOfferWindow,
        SingleRewardWindow,
        FreeOfferWindow,
        MysteryBoxWindow,
        SaveGoalOfferWindow,
        TutorialMainWindow,
        PiggyBankWindow,
        TutorialAnimWindow,
        LuckyWheelWindow,
        AfterLevelChampionship,
        BeforeLevelChampionship
    }
}
