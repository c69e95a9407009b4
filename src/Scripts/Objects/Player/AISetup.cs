/*
 * Serializable tuning numbers for an AI player: horizontal movement, distances to ball and net,
 * jump-at-ball limits, and jump and kick probabilities.
 */
using System;

namespace Assets.Scripts.Objects.Player
{
    [Serializable]
    public class AISetup
    {
        public float HorizontalPrecision = 0.2f;
        public float HorizontalSpeed = 5f;

        public float OffsetFromTheBall = 1f;

        public float IdleDistFromNet = 0.15f;
        public float AttackDistFromNet = 0.8f;

        public float MaxJumpAtBallHeight = 1.2f;
        public float MinJumpAtBallHeight = -0.5f;
        public float JumpAtBallDistance = 2.2f;

        public float JumpProbability = 0.5f;
        public float KickProbability = 0.07f;
    }
}
