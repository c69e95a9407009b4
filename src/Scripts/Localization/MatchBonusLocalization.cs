using Assets.Scripts.Utils.I2Utils;
using I2.Loc;
using UnityEngine;

namespace Assets.Scripts.Localization
{
    /// <summary>
    /// The in-match bonus popup: shows the term of the bonus just received (goal, save or
    /// crossbar hit). The match turns the popup object on and places it where the bonus happened.
    /// </summary>
    public class MatchBonusLocalization : MonoBehaviour
    {
        public enum BonusTerm
        {
            Goal,
            Save,
            Hit
        }

        public Localize Localize;

        public I2TermSelector GoalTerm;
        public I2TermSelector SaveTerm;
        public I2TermSelector HitTerm;

        public void LocalizeTo(BonusTerm bonusTerm)
        {
            I2TermSelector selectedTerm;
            switch (bonusTerm)
            {
                case BonusTerm.Save:
                    selectedTerm = SaveTerm;
                    break;
                case BonusTerm.Hit:
                    selectedTerm = HitTerm;
                    break;
                default:
                    selectedTerm = GoalTerm;
                    break;
            }

            if (Localize != null && selectedTerm != null)
            {
                Localize.Term = selectedTerm.Term;
            }
        }
    }
}
