/*
 * Shows the team's four position values and their sum as overall power, plus preview additions for
 * a pending change. UpdateValues writes the texts and recomputes OverallPowerNum. UpdateAdditions
 * shows a difference on one stat and the same difference on the overall total. HideAllAdditions
 * passes 0 to every addition, which hides them. Each UI reference is optional and skipped when
 * unassigned.
 */
using Assets.Scripts.Objects.LeveledCards.Presets;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Assets.Scripts.Screens.AlbumScreen
{
    public class TeamStats : MonoBehaviour
    {
        /// <summary>
        /// Holds the last computed sum; UpdateValues replaces it and AdjustOverallValue shifts it.
        /// </summary>
        public int OverallPowerNum { get; set; }

        public Text AttackValue;
        public QualityAdditionController AttackAddition;

        public Text MidfieldValue;
        public QualityAdditionController MidfieldAddition;

        public Text DefenseValue;
        public QualityAdditionController DefenseAddition;

        public Text GoalKeepValue;
        public QualityAdditionController GoalkeepAddition;

        public Text OverallPowerValue;
        public QualityAdditionController OverallAddition;

        public void UpdateValues(int attack, int midfield, int defense, int goalKeep)
        {
            if (AttackValue != null)
            {
                AttackValue.text = attack.ToString();
            }

            if (MidfieldValue != null)
            {
                MidfieldValue.text = midfield.ToString();
            }

            if (DefenseValue != null)
            {
                DefenseValue.text = defense.ToString();
            }

            if (GoalKeepValue != null)
            {
                GoalKeepValue.text = goalKeep.ToString();
            }

            // For example, 70 + 65 + 60 + 55 gives an overall power of 250, which is stored even
            // when OverallPowerValue is unassigned.
            OverallPowerNum = attack + midfield + defense + goalKeep;
            if (OverallPowerValue != null)
            {
                OverallPowerValue.text = OverallPowerNum.ToString();
            }
        }

        /// <summary>
        /// Only one position changes, so the overall addition shows the same difference as that
        /// stat. An unhandled class throws before the overall is touched.
        /// </summary>
        public void UpdateAdditions(PlayerClassTag playerClass, int addition)
        {
            switch(playerClass)
            {
                case PlayerClassTag.Attack:
                    if(AttackAddition != null)
                    {
                        AttackAddition.SetAddition(addition);
                    }
                    break;
                case PlayerClassTag.Defense:
                    if (DefenseAddition != null)
                    {
                        DefenseAddition.SetAddition(addition);
                    }
                    break;
                case PlayerClassTag.Midfielder:
                    if (MidfieldAddition != null)
                    {
                        MidfieldAddition.SetAddition(addition);
                    }
                    break;
                case PlayerClassTag.GoalKeeper:
                    if (GoalkeepAddition != null)
                    {
                        GoalkeepAddition.SetAddition(addition);
                    }
                    break;

                default:

                    throw new ArgumentOutOfRangeException("playerClass");
            }

            if(OverallAddition != null)
            {
                OverallAddition.SetAddition(addition);
            }
        }

        /// <summary>
        /// Passing 0 makes each QualityAdditionController deactivate itself.
        /// </summary>
        public void HideAllAdditions()
        {
            if(AttackAddition != null)
            {
                AttackAddition.SetAddition(0);
            }
            if (DefenseAddition != null)
            {
                DefenseAddition.SetAddition(0);
            }
            if (MidfieldAddition != null)
            {
                MidfieldAddition.SetAddition(0);
            }
            if (GoalkeepAddition != null)
            {
                GoalkeepAddition.SetAddition(0);
            }
            if(OverallAddition != null)
            {
                OverallAddition.SetAddition(0);
            }
        }

        /// <summary>
        /// Shifts the stored total and its text without touching the per-position texts; the next
        /// UpdateValues call recomputes it from scratch.
        /// </summary>
        public void AdjustOverallValue(int addition)
        {
            OverallPowerNum += addition;
            if(OverallPowerValue != null)
            {
                OverallPowerValue.text = OverallPowerNum.ToString();
            }
        }
    }
}
