/*
 * Power-up pickup. Any collider entering its trigger, with no tag check, raises OnCollision with
 * this GameObject and its current Effect. Reset reuses the same object: it moves the pickup, swaps
 * in a new effect and its icon, and drops the shadow to FloorY while keeping the shadow's x and z.
 */
using Assets.Scripts.Core.ExtensionMethods;
using Assets.Scripts.Objects.Player;
using UnityEngine;

namespace Assets.Scripts.Objects.PowerUp
{
    [RequireComponent(typeof(Collider2D))]
    public class PowerUpController : MonoBehaviour
    {
        public SpriteRenderer PowerUpIcon;

        public Effect Effect;

        [HideInInspector]
        public float FloorY;

        public Transform ShadowTransform;

        public delegate void OnCollisionAction(GameObject powerUp, Effect effect);

        public event OnCollisionAction OnCollision;

        private Transform _trans;

        private void Awake()
        {
            // Caches the transform once, because Reset moves the pickup each time it is reused.
            _trans = transform;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (OnCollision != null)
            {
                OnCollision(gameObject, Effect);
            }
        }

        public void Reset(Vector3 position, Effect effect)
        {
            _trans.position = position;
            Effect = effect;
            // The effect must not be null, since its icon is read here.
            PowerUpIcon.sprite = effect.IconSprite;

            if (ShadowTransform != null)
            {
                ShadowTransform.position = ShadowTransform.position.WithY(FloorY);
            }
        }
    }
}
