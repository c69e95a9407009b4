/*
 * Runs a chosen action when OnAnimationComplete is called: it disables or destroys this object, or
 * the Target instead when TargetDifferentGameObject is set and Target is assigned.
 */
using UnityEngine;
using Assets.Scripts.Core.EditorUtils.EditorAtributes;

namespace Assets.Scripts.Core.Utils
{
	public class AnimationCompleteController : MonoBehaviour
	{
		public bool TargetDifferentGameObject;

		[ConditionalHide("TargetDifferentGameObject")]
		public GameObject Target;
		public CompleteAction Action = CompleteAction.Nothing;

		public float DestroyDelay;

		public void OnAnimationComplete()
		{
			switch( Action )
			{
				case CompleteAction.Disable:
					Disable();
					break;
				case CompleteAction.Destroy:
					Destroy();
					break;
				case CompleteAction.Nothing:
				default:
					break;
			}
		}

		public void Disable()
		{
			if( TargetDifferentGameObject && Target != null )
			{
				Target.SetActive(false);
			}
			else
			{
				gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// A DestroyDelay of exactly 0 destroys at once, while any other value, such as 1.5,
		/// destroys that many seconds later. If TargetDifferentGameObject is set but Target is
		/// null, this object is destroyed instead.
		/// </summary>
		public void Destroy()
		{
			if( TargetDifferentGameObject && Target != null )
			{
				if( DestroyDelay == 0 )
				{
					GameObject.Destroy(Target);
				}
				else
				{
					GameObject.Destroy( Target, DestroyDelay );
				}
			}
			else
			{
				if( DestroyDelay == 0 )
				{
					GameObject.Destroy(gameObject);
				}
				else
				{
					GameObject.Destroy( gameObject, DestroyDelay );
				}
			}
		}

		/// <summary>
		/// Nothing is the field's default, so a newly added component does nothing when triggered.
		/// </summary>
		public enum CompleteAction
		{
			Disable,
			Destroy,
			Nothing
		}
	}
}
