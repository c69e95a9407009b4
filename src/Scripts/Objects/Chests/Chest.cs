/*
 * Extends MultiReward with a chest's identity, icons, name term, unlock delay and colors, as an
 * asset created from the editor's Create menu.
 */
using Assets.Scripts.Data.ConditionalReward;
using Assets.Scripts.Utils.I2Utils;
using UnityEngine;

namespace Assets.Scripts.Objects.Chests
{
    [CreateAssetMenu(fileName = "MultiCurrency", menuName = "DorlaVia/Currency/Chest")]
    public class Chest : MultiReward
    {
        /// <summary>
        /// This ID and SecondaryID form the same pair that ChestProbability entries use to pick a
        /// chest.
        /// </summary>
        public ChestID ChestID;
        public ChestSecondaryID SecondaryID;

        public Sprite ChestClosedIcon;
        public Sprite ChestOpenedIcon;

        public I2ColoredTermSelector NameTerm;

        /// <summary>
        /// Time in seconds before the chest can be opened.
        /// </summary>
        public int UnlockSeconds = 10;

        /// <summary>
        /// Both colors default to white unless set on the asset.
        /// </summary>
        public Color BackgroundColor = Color.white;
        public Color RibbonColor = Color.white;
    }
}
