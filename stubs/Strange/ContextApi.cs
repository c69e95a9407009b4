// Stand-in for StrangeIoC contexts (strange.extensions.context.api): src/ only imports the namespace, so one placeholder type keeps that `using` valid.
namespace strange.extensions.context.api
{
    internal static class ContextApiNamespacePlaceholder
    {
    }
}
