/*
 * Places a tutorial arrow next to a target. SetArrow parents the arrow to TargetObject, then
 * rotates it and shifts it by OffsetFromCenter from a recorded start position so that it points at
 * the target from the chosen side. Initialize fills the fields and records the start position, and
 * Start runs SetArrow once when Enabled is true.
 */
using System;
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using Assets.Scripts.Core.ExtensionMethods;
using UnityEngine;

namespace Assets.ScriptsNew.Objects
{
	public class TutorialArrowController : MonoBehaviour
	{
		public enum ArrowDirection
		{
			ToDown, ToUp, ToLeft, ToRight,
		}

		public GameObject TargetObject;
		public ArrowDirection Direction;
		public float OffsetFromCenter;
		public bool Enabled = true;
		public Vector3 Scale = Vector3.one;

		/// <summary>
		/// Every SetArrow call starts from this local position, so repeated calls do not add the
		/// offset twice.
		/// </summary>
		private Vector3 StartPosition;

		// Use this for initialization
		void Start()
		{
			if (Enabled)
			{
				SetArrow();
			}
		}

		public void Initialize(GameObject targetObject, Vector3 scale, float offsetFromCenter = 0.0f, ArrowDirection direction = ArrowDirection.ToDown)
		{
			TargetObject = targetObject;
			Scale = scale;
			OffsetFromCenter = offsetFromCenter;
			Direction = direction;
			StartPosition = transform.localPosition;
		}

		[ShowAsButton]
		public void SetArrow()
		{
			// Assigning parent keeps the world position, so the local position read right after is
			// relative to the target.
			if (TargetObject != null && transform.parent != TargetObject.transform)
			{
				transform.parent = TargetObject.transform;
				// Moving the arrow to the last sibling puts it after the target's other children
				// in hierarchy order.
				transform.SetAsLastSibling();
				StartPosition = transform.localPosition;
			}

			transform.localPosition = StartPosition;
			transform.rotation = Quaternion.identity;

			switch (Direction)
			{
				case ArrowDirection.ToDown:
					transform.Rotate(new Vector3(0, 0, 0));
					transform.localPosition = transform.localPosition.WithY(
						transform.localPosition.y + OffsetFromCenter);
					break;
				case ArrowDirection.ToUp:
					transform.Rotate(new Vector3(0, 0, 180));
					transform.localPosition = transform.localPosition.WithY(
						transform.localPosition.y - OffsetFromCenter);
					break;
				case ArrowDirection.ToLeft:
					transform.Rotate(new Vector3(0, 0, -90));
					transform.localPosition = transform.localPosition.WithX(
						transform.localPosition.x + OffsetFromCenter);
					break;
				case ArrowDirection.ToRight:
					transform.Rotate(new Vector3(0, 0, 90));
					transform.localPosition = transform.localPosition.WithX(
						transform.localPosition.x - OffsetFromCenter);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
			// The y scale is negated; for example, Scale (1,1,1) becomes (1,-1,1).
			transform.localScale = Scale.WithY(Scale.y * -1);
		}

	}
}
