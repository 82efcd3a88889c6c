// Stand-in for the DecalSystem namespace: src only names it in a using line.
namespace DecalSystem
{
    internal static class NamespaceMarker
    {
    }
}
