// Stand-in for the Unity engine (headless): Rigidbody2D, ForceMode2D and RigidbodyConstraints2D.
namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    [System.Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4,
        FreezePosition = FreezePositionX | FreezePositionY,
        FreezeAll = FreezePosition | FreezeRotation,
    }

    /// <summary>
    /// A dynamic body moved by PhysicsWorld2D at each fixed step. Its position and rotation are its
    /// transform's (a script may move the transform between steps). Units: metres, seconds,
    /// angularVelocity in degrees per second.
    /// </summary>
    public class Rigidbody2D : Component
    {
        private Vector2 _velocity;
        public Vector2 velocity { get { return _velocity; } set { _velocity = value; } }
        public float angularVelocity;
        public float mass = 1f;
        private float _inertia = -1f;
        /// <summary>
        /// Rotational inertia (kg·m²) about the body's position. Unless set, it comes from the solid
        /// colliders (mass spread over their areas: a disc ½·m·r², a box m·(w²+h²)/12, plus m·d²
        /// for an offset); 1 for a body without colliders.
        /// </summary>
        public float inertia { get { return _inertia >= 0f ? _inertia : PhysicsWorld2D.AutoInertia(this); } set { _inertia = value; } }
        public float drag;
        public float angularDrag = 0.05f;
        public float gravityScale = 1f;
        public RigidbodyConstraints2D constraints;

        internal Vector2 _force;
        internal float _torque;

        public Rigidbody2D() { PhysicsWorld2D.Register(this); }

        /// <summary>Force: Δv = F/m·dt at the next step. Impulse: Δv = F/m now.</summary>
        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse) _velocity += force * InvMass;
            else _force += force;
        }

        /// <summary>Torque in N·m: the angular velocity changes by torque/inertia (radians, shown in degrees).</summary>
        public void AddTorque(float torque) { AddTorque(torque, ForceMode2D.Force); }
        public void AddTorque(float torque, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse) angularVelocity += torque * InvInertia * Mathf.Rad2Deg;
            else _torque += torque;
        }

        internal float InvMass { get { return mass > 0f ? 1f / mass : 0f; } }
        internal float InvInertia { get { if ((constraints & RigidbodyConstraints2D.FreezeRotation) != 0) return 0f; float i = inertia; return i > 0f ? 1f / i : 0f; } }
        internal bool Simulated { get { return gameObject != null && Engine.IsLive(gameObject); } }
    }
}
