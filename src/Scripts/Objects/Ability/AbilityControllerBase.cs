/*
 * Shared base for ability effect objects. Initialize stores the ability data, match manager and
 * caster, records whether the caster is the right-side player, and mirrors the object for the left
 * player. Subclasses react in OnEnable/OnDisable and can use SetupPosition to place themselves on
 * the caster.
 */
using Assets.Scripts.Core.ExtensionMethods;
using Assets.Scripts.Objects.Player;
using Assets.Scripts.SoccerMatchManager;
using UnityEngine;

namespace Assets.Scripts.Objects.Ability
{
    public abstract class AbilityControllerBase : MonoBehaviour
    {
        #region Properties

	    public Ability AbilitySetup;
	    protected SoccerMatchManager.MatchManager MatchManager;
	    protected PlayerController Origin;
		protected bool RightPlayer;

		#endregion

		#region Methods

		protected abstract void OnEnable();
        protected abstract void OnDisable();

		public virtual void Initialize(Ability abilitySetup, MatchManager mm, PlayerController origin)
	    {
		    AbilitySetup = abilitySetup;
		    MatchManager = mm;
		    Origin = origin;
			RightPlayer = Origin.Equals(MatchManager.PlayerRightController);

			if (!RightPlayer)
			{
				// Negating the x scale flips the object horizontally for a left-side caster.
				// Running Initialize twice on the same object would flip it back.
				transform.localScale = transform.localScale.WithX(transform.localScale.x * -1);
			}
	    }

	    protected virtual void SetupPosition()
	    {
		    transform.position = Origin.transform.position;
	    }
		#endregion
    }
}
