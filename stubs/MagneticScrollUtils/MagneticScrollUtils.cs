// Stand-in for the MagneticScrollUtils namespace: src only names it in a using line.
namespace MagneticScrollUtils
{
    internal static class NamespaceMarker
    {
    }
}
