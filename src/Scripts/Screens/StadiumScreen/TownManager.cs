/*
 * Singleton that holds the eight Building data records for the town screen and maps a BuildingID
 * to the matching record. StadiumController reads these fields directly when it refreshes its
 * building views.
 */
using System;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using UnityEngine;

namespace Assets.Scripts.Screens.StadiumScreen
{
    /// <summary>
    /// Handles buildings data and behaviors.
    /// </summary>
    public class TownManager : Core.Singleton<TownManager>
    {
        public Building StadiumBuilding;
        public Building HospitalBuilding;
        public Building MarketplaceBuilding;
        public Building AcademyBuilding;
        public Building FactoryBuilding;
        public Building HotelBuilding;
        public Building BrickyardBuilding;
        public Building CinemaBuilding;

        /// <summary>
        /// Reads through Instance rather than this, so the result always comes from the singleton.
        /// BuildingID.Undefined, or any ID not listed, throws ArgumentOutOfRangeException.
        /// </summary>
        public Building GetBuilding(BuildingID buildingId)
        {
            switch (buildingId)
            {
                case BuildingID.Academy:
                    return Instance.AcademyBuilding;
                case BuildingID.Brickyard:
                    return Instance.BrickyardBuilding;
                case BuildingID.Cinema:
                    return Instance.CinemaBuilding;
                case BuildingID.Factory:
                    return Instance.FactoryBuilding;
                case BuildingID.Hospital:
                    return Instance.HospitalBuilding;
                case BuildingID.Hotel:
                    return Instance.HotelBuilding;
                case BuildingID.Marketplace:
                    return Instance.MarketplaceBuilding;
                case BuildingID.Stadium:
                    return Instance.StadiumBuilding;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        
    }
}
