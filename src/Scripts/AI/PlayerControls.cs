namespace Assets.Scripts.AI
{
    /// <summary>
    /// Plain holder of the control flags a brain writes and the player reads. Flags stay as they
    /// are until something writes them again, so a consumer (the kick, the ability) clears its own
    /// flag once it has acted.
    /// </summary>
    public class PlayerControls : IPlayerControls
    {
        public bool MoveLeft { get; set; }

        public bool MoveRight { get; set; }

        public bool Jump { get; set; }

        public bool Kick { get; set; }

        public bool Ability { get; set; }

        public void SetAll(bool moveLeft, bool moveRight, bool jump, bool kick, bool ability)
        {
            MoveLeft = moveLeft;
            MoveRight = moveRight;
            Jump = jump;
            Kick = kick;
            Ability = ability;
        }

        public void Reset()
        {
            SetAll(false, false, false, false, false);
        }
    }
}
