namespace Assets.Scripts.Windows.Tutorial
{
    /// <summary>
    /// What a tutorial step sends with its event; the value is the index of the step reached.
    /// </summary>
    public enum TutorialStatus
    {
        ActionPressed = 1
    }
}
