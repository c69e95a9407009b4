// Stand-in for the Jalsalio.Utils.Singleton namespace: src/ only imports it, so one placeholder type keeps that `using` valid.
namespace Jalsalio.Utils.Singleton
{
    internal static class SingletonNamespacePlaceholder
    {
    }
}
