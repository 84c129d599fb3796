// Stand-in for Unity's UI package: Tile imports UnityEngine.UI but calls none of its members, so
// the namespace only has to exist.
namespace UnityEngine.UI
{
    internal static class Namespace { }
}
