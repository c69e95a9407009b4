/*
 * Places an arrow next to a target object for tutorials. It re-parents itself under the target,
 * rotates to one of four directions, shifts along the matching axis by OffsetFromCenter and
 * applies Scale with Y mirrored. Initialize sets these parameters from code, and SetArrow applies
 * them; SetArrow also runs on Start when Enabled is true.
 */
using System;
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using Assets.Scripts.Core.ExtensionMethods;
using UnityEngine;

namespace Assets.Scripts.Objects
{
    public class TutorialArrowController : MonoBehaviour
    {
        public enum ArrowDirection
        {
            ToDown,
            ToUp,
            ToLeft,
            ToRight,
        }
        public GameObject TargetObject;
        public ArrowDirection Direction;
        public float OffsetFromCenter;

        /// <summary>
        /// Local position the arrow returns to before each offset is applied, so repeated SetArrow
        /// calls don't add up their offsets.
        /// </summary>
        private Vector3 StartPosition;
        public bool Enabled = true;

        public Vector3 Scale = Vector3.one;

        private void Start()
        {
            if (Enabled)
            {
                SetArrow();
            }
        }

        public void Initialize(GameObject targetObject, Vector3 scale, float offsetFromCenter = 0, ArrowDirection direction = ArrowDirection.ToDown)
        {
            TargetObject = targetObject;
            Scale = scale;
            OffsetFromCenter = offsetFromCenter;
            Direction = direction;
            // Captured here because SetArrow keeps this position when it finds the arrow already
            // under the target.
            StartPosition = transform.localPosition;
        }

        [ShowAsButton]
        public void SetArrow()
        {
            if (TargetObject != null)
            {
                // Only the first call re-parents the arrow and takes its local position there, so
                // later calls start from the same place.
                if (transform.parent != TargetObject.transform)
                {
                    transform.SetParent(TargetObject.transform);
                    transform.SetAsLastSibling();
                    StartPosition = transform.localPosition;
                }
            }
            transform.localPosition = StartPosition;

            // Rotation is reset before Rotate, which is relative, so each call yields the same
            // absolute orientation.
            transform.rotation = Quaternion.identity;
            switch (Direction)
            {
                case ArrowDirection.ToDown:
                    transform.Rotate(new Vector3(0, 0, 0));
                    // E.g. with OffsetFromCenter 2 and a start y of 1, a down arrow ends at y 3;
                    // an up arrow would end at y -1.
                    transform.localPosition = transform.localPosition.WithY(transform.localPosition.y + OffsetFromCenter);
                    break;
                case ArrowDirection.ToUp:
                    transform.Rotate(new Vector3(0, 0, 180));
                    transform.localPosition = transform.localPosition.WithY(transform.localPosition.y - OffsetFromCenter);
                    break;
                case ArrowDirection.ToLeft:
                    transform.Rotate(new Vector3(0, 0, -90));
                    transform.localPosition = transform.localPosition.WithX(transform.localPosition.x + OffsetFromCenter);
                    break;
                case ArrowDirection.ToRight:
                    transform.Rotate(new Vector3(0, 0, 90));
                    transform.localPosition = transform.localPosition.WithX(transform.localPosition.x - OffsetFromCenter);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Y is negated, so a Scale of (1, 1, 1) becomes (1, -1, 1).
            transform.localScale = Scale.WithY(Scale.y * -1);
        }
    }
}
