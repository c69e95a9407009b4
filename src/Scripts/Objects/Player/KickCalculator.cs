/*
 * Decides whether a player can kick the ball and with what force. UpdateReach measures the ball
 * from a kick origin offset from the player and stores whether it is in reach. UpdateKick then
 * uses that stored flag to build the kick from a reflect part along the origin-to-ball line plus a
 * lift part. It applies the kick when the kick input is set and the cooldown, ticked down in
 * FixedUpdate, has run out. Inverted mirrors the setup for a player facing the other way, and
 * UpdateReach must run before UpdateKick each step.
 */
using Assets.Scripts.AI;
using Assets.Scripts.Objects.LeveledCards.Stats;
using UnityEngine;

namespace Assets.Scripts.Objects.Player
{
    public class KickCalculator : MonoBehaviour
    {
        public GameObject Ball;
        private Rigidbody2D _ballRigidBody;

        [HideInInspector] public float KickAngle;
        [HideInInspector] public Vector2 KickResult;

        private Vector2 _kickLift;
        private Vector2 _kickReflect;
        private Vector2 _kickDirection = new Vector2();

        public bool Inverted;

        public float KickDelay = 0.5f;
        protected bool _inRange;

        /// <summary>
        /// Seconds left before another kick may fire; set to KickDelay on each kick and counted
        /// down to zero.
        /// </summary>
        private float _currentKickDelay;

        public bool InRange { get { return _inRange; } }

        public float KickStrengthResult { get; private set; }

        void Start()
        {
            _ballRigidBody = Ball.GetComponent<Rigidbody2D>();
        }

        /// <summary>
        /// Returns true only on the call that actually applies a force; with null stats it returns
        /// false and touches nothing. Out of range, KickResult and KickAngle keep their previous
        /// values.
        /// </summary>
        public bool UpdateKick(IPlayerStateProvider playerState, IPlayerControls playerControls, IPlayerStatsHolder playerStatsHolder)
        {
            var playerStats = playerStatsHolder.PlayerStats;
            if (playerStats == null)
                return false;

            var ballPosition = Ball.transform.position;
            var stateProviderPosition = playerState.Position;

            float xDistance;
            float yDistance;
            float originX;
            float originY;

            if (Inverted)
            {
                originX = stateProviderPosition.x - playerStats.KickOrigin.x;
                originY = stateProviderPosition.y + playerStats.KickOrigin.y;
                xDistance = ballPosition.x - originX;
                yDistance = ballPosition.y - originY;
                if (_inRange)
                {
                    _kickDirection.Set(xDistance, yDistance);
                    _kickDirection.Normalize();
                    _kickReflect = _kickDirection * playerStats.ReflectKickStrength;
                    // Lift grows with distance from the origin and is mirrored vertically here;
                    // the non-inverted branch mirrors both axes and feeds in the positive distance
                    // -xDistance.
                    _kickLift = (playerStats.NoDistanceVector + playerStats.LiftVectorDelta * xDistance) * playerStats.LiftKickStrength;
                    _kickLift.Set(_kickLift.x, -_kickLift.y);

                    // Forward for the inverted side is moving right, so the forward and backward
                    // scales swap relative to the other branch.
                    if (playerControls.MoveRight)
                    {
                        _kickReflect *= playerStats.ReflectForwardScale;
                        _kickLift *= playerStats.LiftForwardScale;
                    }
                    if (playerControls.MoveLeft)
                    {
                        _kickReflect *= playerStats.ReflectBackwardScale;
                        _kickLift *= playerStats.LiftBackwardScale;
                    }
                    
                    // Strength falls linearly from 1 at the origin to KickStrengthAtFullDistance
                    // at full reach. With reach 2, a full-distance strength of 0.5 and the ball 1
                    // away, it is 1 - 0.5 * 0.5 = 0.75.
                    KickStrengthResult = 1 - (xDistance / playerStats.KickXReach) * (1 - playerStats.KickStrengthAtFullDistance); 
                    KickResult = (_kickReflect + _kickLift) * KickStrengthResult;
                    KickAngle = Mathf.Atan2(KickResult.y, KickResult.x);
                }
            }
            else
            {
                originX = stateProviderPosition.x + playerStats.KickOrigin.x;
                originY = stateProviderPosition.y + playerStats.KickOrigin.y;
                xDistance = ballPosition.x - originX;
                yDistance = ballPosition.y - originY;
                if (_inRange)
                {
                    _kickDirection.Set(xDistance, yDistance);
                    _kickDirection.Normalize();
                    _kickReflect = _kickDirection * playerStats.ReflectKickStrength;
                    _kickLift = (playerStats.NoDistanceVector + playerStats.LiftVectorDelta * -xDistance) * playerStats.LiftKickStrength;
                    _kickLift.Set(-_kickLift.x, -_kickLift.y);

                    if (playerControls.MoveLeft)
                    {
                        _kickReflect *= playerStats.ReflectForwardScale;
                        _kickLift *= playerStats.LiftForwardScale;
                    }
                    if (playerControls.MoveRight)
                    {
                        _kickReflect *= playerStats.ReflectBackwardScale;
                        _kickLift *= playerStats.LiftBackwardScale;
                    }
                    KickStrengthResult = 1 - (-xDistance / playerStats.KickXReach) * (1 - playerStats.KickStrengthAtFullDistance);
                    KickResult = (_kickReflect + _kickLift) * KickStrengthResult;
                    KickAngle = Mathf.Atan2(KickResult.y, KickResult.x);

                }
            }

            // Kick is cleared only when a kick fires; this method leaves it set while the ball is
            // out of range or cooling down. The ball's velocity is zeroed first so its incoming
            // motion does not add to the kick.
            if (_inRange && 
                playerControls.Kick && 
                _currentKickDelay <= 0)
            {
                playerControls.Kick = false;
                _ballRigidBody.velocity = Vector2.zero;
                _ballRigidBody.AddForce(KickResult);
                _currentKickDelay = KickDelay;
                return true;
            }
            return false;
        }

        /// <summary>
        /// In range means the ball is in front of the origin within KickXReach horizontally (to the
        /// right when inverted, to the left otherwise) and within KickYReach vertically. An x
        /// distance of exactly zero counts as out of range.
        /// </summary>
        public void UpdateReach(IPlayerStateProvider playerState, IPlayerStatsHolder playerStatsHolder)
        {
            var playerStats = playerStatsHolder.PlayerStats;
            if (playerStats == null)
                return;

            var ballPosition = Ball.transform.position;
            var stateProviderPosition = playerState.Position;

            float xDistance;
            float yDistance;
            float originX;
            float originY;

            if (Inverted)
            {
                originX = stateProviderPosition.x - playerStats.KickOrigin.x;
                originY = stateProviderPosition.y + playerStats.KickOrigin.y;
                xDistance = ballPosition.x - originX;
                yDistance = ballPosition.y - originY;

                _inRange = xDistance < playerStats.KickXReach &&
                                xDistance > 0 &&
                                Mathf.Abs(yDistance) < playerStats.KickYReach;
            }
            else
            {
                originX = stateProviderPosition.x + playerStats.KickOrigin.x;
                originY = stateProviderPosition.y + playerStats.KickOrigin.y;
                xDistance = ballPosition.x - originX;
                yDistance = ballPosition.y - originY;

               _inRange =
                    xDistance > -playerStats.KickXReach &&
                    xDistance < 0 &&
                    Mathf.Abs(yDistance) < playerStats.KickYReach;
            }
        }
        /// <summary>
        /// Time.deltaTime inside FixedUpdate is the fixed step, so the cooldown runs in physics
        /// time and is clamped so it never goes below zero.
        /// </summary>
        void FixedUpdate()
        {
            if (_currentKickDelay > 0)
            {
                _currentKickDelay -= Time.deltaTime;
                if (_currentKickDelay < 0)
                    _currentKickDelay = 0;
            }
        }
    }
}
