/*
 * Creates each kind of saved game data on demand and keeps it for the whole process, exposing both
 * the storage object (used for saving) and its loaded data. Each XxxDS getter builds a
 * JSDataStorage on first access, passing a save name and a second argument, and caches it in a
 * static field. Each XxxData getter forwards to its storage's Data, so reading a Data property
 * also creates the storage. Because the fields are static, every caller shares the same storages.
 */
using Assets.ExternalAssets.DorlaVia.CupSystem.Spider;
using Assets.ExternalAssets.DorlaVia.CupSystem.Table;
using Assets.Scripts.Core.Saving;
using Assets.Scripts.Data.AppData;
using Assets.Scripts.Data.Cards;
using Assets.Scripts.Data.Hints;
using Assets.Scripts.Objects.Chests;
using UnityEngine;

namespace Assets.Scripts.Data
{
    public class GlobalData : MonoBehaviour
    {
        /// <summary>
        /// These backing caches stay null until their property is first read, and nothing in this
        /// class resets them.
        /// </summary>
        private static JSDataStorage<CardsSO> _leveledCardsDS;
        private static JSDataStorage<CampaignGlobalSO> _campaignGlobalDS;
        private static JSDataStorage<AppDataSO> _applicationDS;
        private static JSDataStorage<StatsDataSO> _statsDS;
        private static JSDataStorage<HintsSO> _hintsDS;
        private static JSDataStorage<BuildingsDataSO> _buildingsDS;
        private static JSDataStorage<TruhlaSO> _truhlyDS;
        private static JSDataStorage<SpiderSO> _spiderDS;
        private static JSDataStorage<TableSO> _tableDS;

        /// <summary>
        /// //on a new game, or after reset/track, request new daily rewards auto open
        /// </summary>
        public static bool DailyRewardsAutoOpened = false;

        public static JSDataStorage<CardsSO> LeveledCardsDS
        {
            get
            {
                if (_leveledCardsDS == null)
                {
                    _leveledCardsDS = new JSDataStorage<CardsSO>("_lcdt", "karty");
                    // InitializeAfterLoad runs once, right after the card storage is constructed.
                    // None of the other storages get this step.
                    _leveledCardsDS.Data.InitializeAfterLoad();
                }

                return _leveledCardsDS;
            }
        }

        public static CardsSO LeveledCardsData
        {
            get { return LeveledCardsDS.Data; }
        }

        public static JSDataStorage<CampaignGlobalSO> CampaignGlobalDS
        {
            get
            {
                if (_campaignGlobalDS == null)
                {
                    _campaignGlobalDS = new JSDataStorage<CampaignGlobalSO>("_cmpdt", "kampan");
                }

                return _campaignGlobalDS;
            }
        }
        public static CampaignGlobalSO CampaignGlobalData
        {
            get { return CampaignGlobalDS.Data; }
        }

        public static JSDataStorage<AppDataSO> ApplicationDS
        {
            get
            {
                if (_applicationDS == null)
                {
                    // ApplicationDS, StatsDS and BuildingsDS pass the same second argument. Only
                    // their save names differ.
                    _applicationDS = new JSDataStorage<AppDataSO>("_adt", "hra");
                }

                return _applicationDS;
            }
        }
        public static AppDataSO ApplicationData
        {
            get { return ApplicationDS.Data; }
        }

        public static JSDataStorage<StatsDataSO> StatsDS
        {
            get
            {
                if (_statsDS == null)
                {
                    _statsDS = new JSDataStorage<StatsDataSO>("_comdt", "hra");
                }

                return _statsDS;
            }
        }
        public static StatsDataSO StatsData
        {
            get { return StatsDS.Data; }
        }

        public static JSDataStorage<HintsSO> HintsDS
        {
            get
            {
                if (_hintsDS == null)
                {
                    // The hints storage is the only one that passes null as the second argument.
                    _hintsDS = new JSDataStorage<HintsSO>("_hints", null);
                }

                return _hintsDS;
            }
        }
        public static HintsSO HintsData
        {
            get { return HintsDS.Data; }
        }


        public static JSDataStorage<BuildingsDataSO> BuildingsDS
        {
            get
            {
                if (_buildingsDS == null)
                {
                    _buildingsDS = new JSDataStorage<BuildingsDataSO>("_blddt", "hra");
                }

                return _buildingsDS;
            }
        }

        public static BuildingsDataSO BuildingsData
        {
            get { return BuildingsDS.Data; }
        }

        public static JSDataStorage<TruhlaSO> TruhlyDS
        {
            get
            {
                if (_truhlyDS == null)
                {
                    _truhlyDS = new JSDataStorage<TruhlaSO>("_trdt", "truhla");
                }

                return _truhlyDS;
            }
        }

        public static TruhlaSO TruhlyData
        {
            get { return TruhlyDS.Data; }
        }

        public static JSDataStorage<SpiderSO> SpiderDS
        {
            get
            {
                if (_spiderDS == null)
                {
                    _spiderDS = new JSDataStorage<SpiderSO>("_spdt", "pavuk");
                }

                return _spiderDS;
            }
        }

        public static SpiderSO SpiderData
        {
            get { return SpiderDS.Data; }
        }

        public static JSDataStorage<TableSO> TableDS
        {
            get
            {
                if (_tableDS == null)
                {
                    // TableDS is the only storage whose construction is guarded. If constructing
                    // it throws, the save file named "_tbdt" is deleted and construction is tried
                    // once more. A second failure is not caught, so it reaches the caller.
                    try
                    {
                        _tableDS = new JSDataStorage<TableSO>("_tbdt", "tabulka");
                    }
                    catch (System.Exception)
                    {
                        ADataStorage.DeleteSaveFile("_tbdt");

                        _tableDS = new JSDataStorage<TableSO>("_tbdt", "tabulka");
                    }
                }

                return _tableDS;
            }
        }

        public static TableSO TableData
        {
            get { return TableDS.Data; }
        }
    }
}
