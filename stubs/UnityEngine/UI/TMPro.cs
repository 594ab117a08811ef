// Stand-in for Unity: placeholder so that the namespace TMPro exists (the scripts only import it).
namespace TMPro
{
    internal static class NamespacePlaceholder { }
}
