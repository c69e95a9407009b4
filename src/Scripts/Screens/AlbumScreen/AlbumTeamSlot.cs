/*
 * Represents one team position on the album screen and keeps CampaignGlobalData's stored card ID
 * for that position in step with the card shown. InitializeSlot loads the stored ID. SetNewCard
 * and RemoveCardFromSlot write a new ID or Undefined and save CampaignGlobalDS. EnableForChange
 * and DisableForChange toggle pick mode: an occupied slot routes its card view's click to
 * SlotCardChanged, while an empty slot enables SlotButton instead. Either click dispatches the
 * parent AlbumTeamController's SignalOnTeamChanged. After a new card is set, a shine object is
 * shown and a coroutine hides it after its animation's length.
 */
using System.Collections;
using static Assets.Scripts.Data.GlobalData;
using Assets.Scripts.Graphic.LeveledCards;
using Assets.Scripts.Graphic.Team;
using Assets.Scripts.Objects.LeveledCards.Presets;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Assets.Scripts.Screens.AlbumScreen
{
    public class AlbumTeamSlot : TeamSlot
    {
        [Space(5)]
        public QualityAdditionController QualityAddition;
        public Button SlotButton;
        public Image Selector;
        public GameObject HintText;
        public GameObject ShineObject;

        /// <summary>
        /// Found among the parents in Awake; SlotCardChanged dispatches through it.
        /// </summary>
        private AlbumTeamController _teamController;
        /// <summary>
        /// Taken from under ShineObject in Awake; SetNewCard reads its current state length to time
        /// the shine.
        /// </summary>
        private Animator _shineAnimator;

        private void Awake()
        {
            _teamController = GetComponentInParent<AlbumTeamController>();
            if (_teamController == null)
            {
                Debug.LogError("Album Team Controller cannot be found!");
            }

            if (ShineObject != null)
            {
                // The animator is searched under ShineObject only, including while it is inactive.
                _shineAnimator = ShineObject.GetComponentInChildren<Animator>(true);
                if(_shineAnimator == null)
                    Debug.LogError("Card shine animator cannot be found!");
            }
        }

        private void Update()
        {
        }

        /// <summary>
        /// Position chooses which stored campaign ID the slot shows; an unhandled position throws.
        /// </summary>
        public override void InitializeSlot()
        {
            switch(Position)
            {
                case PlayerClassTag.Attack:
                    SetCard(CampaignGlobalData.AttackerEnumID);
                    break;
                case PlayerClassTag.Defense:
                    SetCard(CampaignGlobalData.DefenderEnumID);
                    break;
                case PlayerClassTag.Midfielder:
                    SetCard(CampaignGlobalData.MidfielderEnumID);
                    break;
                case PlayerClassTag.GoalKeeper:
                    SetCard(CampaignGlobalData.GoalKeeperEnumID);
                    break;

                default:

                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Clears and saves the stored ID for this position first, then resets the attached card
        /// and shows an empty slot.
        /// </summary>
        public void RemoveCardFromSlot()
        {
            switch (Position)
            {
                case PlayerClassTag.Attack:
                    CampaignGlobalData.AttackerEnumID = CardID.Undefined;
                    break;
                case PlayerClassTag.Defense:
                    CampaignGlobalData.DefenderEnumID = CardID.Undefined;
                    break;
                case PlayerClassTag.Midfielder:
                    CampaignGlobalData.MidfielderEnumID = CardID.Undefined;
                    break;
                case PlayerClassTag.GoalKeeper:
                    CampaignGlobalData.GoalKeeperEnumID = CardID.Undefined;
                    break;

                default:

                    throw new ArgumentOutOfRangeException();
            }
            CampaignGlobalDS.Save();
            // The attached card is deselected and its InTeam, LegendaryCard and MaxLevel flags are
            // cleared before SetCard(Undefined) empties the slot.
            AttachedCard.DeSelectCard();
            AttachedCard.InTeam = false;
            if (AttachedCard.LegendaryCard)
            {
                AttachedCard.LegendaryCard = false;
            }
            if (AttachedCard.MaxLevel)
            {
                AttachedCard.MaxLevel = false;
            }
            SetCard(CardID.Undefined);
        }

        /// <summary>
        /// When occupied, the card view's own click handling is detached and SlotCardChanged is
        /// subscribed in its place. When empty, SlotButton becomes clickable. A qualityDifference
        /// of 0 hides the addition again, because SetAddition deactivates on zero.
        /// </summary>
        public void EnableForChange(int qualityDifference)
        {
            if(Occupied)
            {
                if (AttachedCard.View != null)
                {
                    AttachedCard.View.OnClickEvent += SlotCardChanged;
                    AttachedCard.DeattachClickEvent();
                    AttachedCard.View.Selector.SetActive(true);
                }
            }
            else
            {
                if (SlotButton != null)
                {
                    SlotButton.interactable = true;
                    SlotButton.onClick.AddListener(SlotCardChanged);
                    Selector.gameObject.SetActive(true);
                }
            }

            if (QualityAddition != null)
            {
                QualityAddition.gameObject.SetActive(true);
                QualityAddition.SetAddition(qualityDifference);
            }
        }

        /// <summary>
        /// Undoes each step of EnableForChange, whether or not the slot is occupied. Removing a
        /// handler or listener that was never added has no effect.
        /// </summary>
        public void DisableForChange()
        {
            if(AttachedCard.View != null)
            {
                AttachedCard.View.OnClickEvent -= SlotCardChanged;
                AttachedCard.AttachClickEvent();
                AttachedCard.View.Selector.SetActive(false);
            }

            if(SlotButton != null)
            {
                SlotButton.interactable = false;
                SlotButton.onClick.RemoveListener(SlotCardChanged);
                Selector.gameObject.SetActive(false);
            }

            if(QualityAddition != null)
            {
                QualityAddition.gameObject.SetActive(false);
            }

            if (HintText != null)
            {
                if (HintText.activeSelf)
                {
                    HintText.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Stores the ID for this position, shows the card, plays the shine, then saves.
        /// </summary>
        public void SetNewCard(CardID newID)
        {
            switch (Position)
            {
                case PlayerClassTag.Attack:
                    CampaignGlobalData.AttackerEnumID = newID;
                    break;
                case PlayerClassTag.Defense:
                    CampaignGlobalData.DefenderEnumID = newID;
                    break;
                case PlayerClassTag.Midfielder:
                    CampaignGlobalData.MidfielderEnumID = newID;
                    break;
                case PlayerClassTag.GoalKeeper:
                    CampaignGlobalData.GoalKeeperEnumID = newID;
                    break;

                default:

                    throw new ArgumentOutOfRangeException();
            }
            SetCard(newID);
            if(ShineObject != null)
            {
                ShineObject.SetActive(true);
                // Waits for the length of the animator's current state on layer 0 before hiding
                // the shine.
                StartCoroutine(DeactivateAfterTime(_shineAnimator.GetCurrentAnimatorStateInfo(0).length));
            }
            CampaignGlobalDS.Save();
        }

        public void ShowHintText()
        {
            if (HintText)
            {
                HintText.SetActive(true);
            }
        }

        /// <summary>
        /// Sends this slot's position and its current card ID; the controller's listeners decide
        /// which card to place.
        /// </summary>
        private void SlotCardChanged()
        {
            _teamController.SignalOnTeamChanged.Dispatch(Position, AttachedCard.LinkedCardID);
        }

        /// <summary>
        /// Hides the shine object after the given number of seconds.
        /// </summary>
        IEnumerator DeactivateAfterTime(float time)
        {
            yield return new WaitForSeconds(time);
            ShineObject.SetActive(false);
        }
    }
}
