/*
 * Base for 2D physics objects that caches the Rigidbody2D and Transform in Awake and can put the
 * object back at a stored start point with all motion cleared. Subclasses that override Awake need
 * to call it, since LocalPosition and Velocity read the cached fields.
 */
using UnityEngine;

namespace Assets.Scripts.Objects
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class Phys2DObjectController : MonoBehaviour
    {
        protected Rigidbody2D _rigidBody;
        protected Transform _transform;

        public Vector2 ResetPosition = new Vector2();
        readonly Vector2 _resetVelocityHelper = new Vector2();

        protected virtual void Awake()
        {
            _rigidBody = GetComponent<Rigidbody2D>();
            _transform = transform;
        }

        public virtual void ResetObject()
        {
            if (_rigidBody != null)
            {
                _rigidBody.velocity = _resetVelocityHelper;
                _rigidBody.angularVelocity = 0;
            }

            this.transform.position = ResetPosition;
        }

        /// <summary>
        /// Same reset, shifted by an offset: ResetPosition (1, 2) with offset (0.5, -1) puts the
        /// object at (1.5, 1). Both overloads assign a Vector2, so world z becomes 0.
        /// </summary>
        public virtual void ResetObject(Vector2 addedOffset)
        {
            if (_rigidBody != null)
            {
                _rigidBody.velocity = _resetVelocityHelper;
                _rigidBody.angularVelocity = 0;
            }

            this.transform.position = new Vector2(ResetPosition.x + addedOffset.x, ResetPosition.y + addedOffset.y);
        }

        public Vector3 LocalPosition
        {
            get
            {
                return _transform.localPosition;
            }
            set
            {
                _transform.localPosition = value;
            }
        }

        public Vector3 Velocity
        {
            get
            {
                return _rigidBody.velocity;
            }
            set
            {
                _rigidBody.velocity = value;
            }
        }
    }
}
