// Stand-in for Unity: placeholder so that the namespace QFramework exists (the scripts only import it).
namespace QFramework
{
    internal static class NamespacePlaceholder { }
}
