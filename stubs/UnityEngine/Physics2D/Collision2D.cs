// Stand-in for the Unity engine (headless): Collision2D and ContactPoint2D.
namespace UnityEngine
{
    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        /// <summary>Points from the other collider toward the receiver's collider.</summary>
        public Vector2 normal { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
    }

    /// <summary>
    /// A contact as the receiver sees it: collider/rigidbody are the OTHER side's, otherCollider /
    /// otherRigidbody the receiver's own.
    /// </summary>
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public Rigidbody2D otherRigidbody { get; internal set; }
        /// <summary>The receiver's velocity minus the other's, just before the contact was solved.</summary>
        public Vector2 relativeVelocity { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }

        /// <summary>The other side's body object if it has a body, else its collider's object.</summary>
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : (collider != null ? collider.gameObject : null); } }
    }
}
