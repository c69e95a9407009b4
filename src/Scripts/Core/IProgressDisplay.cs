/*
 * Anything that shows progress through a settable float Progress value.
 */
namespace Assets.Scripts.Core
{
    public interface IProgressDisplay
    {
        float Progress { get; set; }
    }
}
