namespace Assets.Scripts.Core.EditorUtils.EditorAtributes
{
    /// <summary>
    /// Marks a component whose [ShowAsButton] methods the inspector draws as buttons.
    /// </summary>
    public interface IInspectable
    {
    }
}
