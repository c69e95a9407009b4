/*
 * Holds the data for a building-action popup: which building, what action, the prices, the old and
 * new daily income, the new image, the upgrade time and the level. The constructor sets every
 * field in one call. The popup controller's preparation and its Unity callbacks are empty, so it
 * ignores the context it gets.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Graphic;
using Assets.Scripts.Windows.Extensions;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Core.Dough;

namespace Assets.Scripts.Windows
{
    /// <summary>
    /// Serializable so Unity can store these fields and show them in the inspector when the data is
    /// held by a component.
    /// </summary>
    [System.Serializable]
    public class BuildingPopupData
    {
        public Screens.StadiumScreen.BuildingID BuildingID;

        public BuildingPopupWindowController.BuildingAction ActionType;
        
        public CurrencyAmount TransactionPrice;//price of what will be paid, converted currency

        public CurrencyAmount BrickPrice;
        
        public CurrencyAmount PreviousDailyIncome;//in hard currency

        public CurrencyAmount NewDailyIncome;

        public Sprite NewBuildingImage;

        public int CurrentUpgradeTime;

        public int CurrentLevel;

        /// <summary>
        /// Parameters map one to one onto the fields in declaration order; nothing is validated or
        /// copied.
        /// </summary>
        public BuildingPopupData(Screens.StadiumScreen.BuildingID id, BuildingPopupWindowController.BuildingAction actionType, CurrencyAmount transactionPrice, CurrencyAmount brickPrice, CurrencyAmount previousIncome, CurrencyAmount newIncome, Sprite image, int upgradeTime, int currentLevel)
        {
            BuildingID = id;
            ActionType = actionType;
            TransactionPrice = transactionPrice;
            BrickPrice = brickPrice;
            PreviousDailyIncome = previousIncome;
            NewDailyIncome = newIncome;
            NewBuildingImage = image;
            CurrentUpgradeTime = upgradeTime;
            CurrentLevel = currentLevel;
        }
    }

    public class BuildingsInfoPopupController : PuppetBaseWindowController
	{
	    #region Overrides of BaseWindowController
        /// <summary>
        /// The context is ignored, so opening this window changes nothing on it.
        /// </summary>
        protected internal override void PrepareToOpenWindow(object context)
	    {
	    }
	    #endregion

        void Start()
        {
        }

        void Update()
        {
        }
    }
}
