using System;
using UnityEngine;

namespace Assets.Scripts.Screens.StadiumScreen
{
    /// <summary>
    /// The sprite a building shows for a range of its levels, both ends included.
    /// </summary>
    [Serializable]
    public class BuildingLevel
    {
        public int FromLevel;
        public int ToLevel;
        public Sprite AssignedSprite;
    }
}
