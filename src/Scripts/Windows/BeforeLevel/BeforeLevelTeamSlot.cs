/*
 * Team slot used before a level that loads its card either from the campaign's chosen card for its
 * position or from an enemy ID and level, and can move itself into another container with a short
 * animation. BeforeLevelTeamController sets EnemyID and EnemyLevel before calling InitializeSlot,
 * and calls ParentTo when it reorders slots.
 */
namespace Assets.Scripts.Windows.BeforeLevel
{
    using System;
    using System.CodeDom;
    using System.Collections;
    using static Data.GlobalData;
    using Graphic.LeveledCards;
    using Graphic.Team;
    using Objects;
    using Objects.LeveledCards;
    using Objects.LeveledCards.Presets;
    using UnityEngine;

    public class BeforeLevelTeamSlot : TeamSlot
    {
        public enum SlotType
        {
            Player,
            Enemy
        }
        public CardID EnemyID;
        public int EnemyLevel;
        public SlotType Owner;

        /// <summary>
        /// Owner alone picks the path, so an enemy slot must have Owner set to Enemy or it will
        /// load the player's card.
        /// </summary>
        public override void InitializeSlot()
        {
            if (Owner == SlotType.Player)
            {
                InitializePlayerSlot();
            }
            else
            {
                InitializeEnemySlot();
            }
        }

        private void InitializePlayerSlot()
        {
            // Each position loads the campaign's stored card for that role. Any other tag throws
            // ArgumentOutOfRangeException.
            switch (Position)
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

            AttachedCard.DeselectCardForGame();
            AttachedCard.InBeforeLevel = true;
        }

        private void InitializeEnemySlot()
        {
            // An undefined enemy ID hides the card object instead of loading a card.
            if (EnemyID != CardID.Undefined)
            {
                AttachedCard.SetAsOpponentCard(EnemyLevel);
                SetCard(EnemyID);
                AttachedCard.DeselectCardForGame();
                AttachedCard.InBeforeLevel = true;
            }
            else
            {
                AttachedCard.gameObject.SetActive(false);
            }
        }
        
        /// <summary>
        /// worldPositionStays follows animate. When animating, the slot keeps its world position
        /// and the coroutine slides it to the new container's origin. Otherwise it keeps its local
        /// transform and snaps into place.
        /// </summary>
        public void ParentTo(Transform newParent, bool animate = true)
        {
            transform.SetParent(newParent, animate);
            if (animate)
            {
                // Stops any running instance first so two animations never pull the same transform
                // at once.
                StopCoroutine("RepositionCoroutine");
                StartCoroutine("RepositionCoroutine");
            }
        }

        private IEnumerator RepositionCoroutine()
        {
            const float animationDuration = 0.1f;
            
            RectTransform t = GetComponent<RectTransform>();

            // Speeds are set so that position and scale reach their targets in about 0.1 seconds.
            // For example, an offset of magnitude 50 moves at 500 units per second. Unscaled time
            // keeps it moving when the time scale is 0.
            float moveSpeedPerSecond = t.localPosition.magnitude / animationDuration;
            float scaleSpeedPerSecond = Mathf.Abs(t.localScale.magnitude - Vector3.one.magnitude) / animationDuration;

            for (float timer = 0f; timer < animationDuration; timer += Time.unscaledDeltaTime)
            {
                t.localPosition = Vector3.MoveTowards(t.localPosition, Vector3.zero,
                    moveSpeedPerSecond * Time.unscaledDeltaTime);
                t.localScale = Vector3.MoveTowards(t.localScale, Vector3.one, scaleSpeedPerSecond * Time.unscaledDeltaTime);
                yield return null;
            }

            // Frame steps may stop just short of the target, so the final values are set exactly.
            t.localPosition = Vector3.zero;
            t.localScale = Vector3.one;
        }
    }
}
