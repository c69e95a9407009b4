// Stand-in for the Unity engine (headless): Physics2D.
namespace UnityEngine
{
    public static class Physics2D
    {
        /// <summary>Acceleration of every body, times its gravityScale (m/s²).</summary>
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        /// <summary>Makes the two colliders pass through each other (no contacts, no trigger messages).</summary>
        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2) { IgnoreCollision(collider1, collider2, true); }
        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore) { PhysicsWorld2D.SetIgnored(collider1, collider2, ignore); }

        /// <summary>Host API (the project's layer collision matrix): colliders on these two layers never touch.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { PhysicsWorld2D.SetLayersIgnored(layer1, layer2, ignore); }
    }
}
