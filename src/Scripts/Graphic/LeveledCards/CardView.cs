/*
 * Holds the inspector references for one card entry in a list, built on SingleButtonViewBehaviour.
 * The references cover the background, avatar, quality and level texts, badges for new, class,
 * in-team, locked and not-found states, the action buttons and both progress bars. It has no logic
 * of its own; other code reads and sets these fields.
 */
using Assets.Scripts.Core.View;
using Assets.Scripts.Graphic.LeveledCards.Player;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Graphic.LeveledCards
{
    public class CardView : SingleButtonViewBehaviour
    {
        public RectTransform RootTransform;
        public GameObject Selector;
        public Image CardBackground;
        public PlayerAvatarController AvatarController;
        public Text QualityText;

        public GameObject LevelTextGO;
        public Text LevelNumText;

        public GameObject RibbonNew;
        public Image ClassImage;
        public Image ShadowImage;
        public Image InTeamImage;
        public GameObject LockGO;
        public GameObject LockGOLegendary;
        public GameObject NotFoundGO;
        public Text OpenFromCmp;

        [Space(5)]
        public GameObject ButtonsRoot;
        public Button InfoButton;
        public Button UpgradeButton;
        public Button UseButton;
        public Button RemoveButton;

        public CardProgressBar ProgressBar;
        public CardProgressBar ProgressBarLegendary;
    }
}
