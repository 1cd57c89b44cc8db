// Stand-in for engine and add-on namespaces that the scripts name in using lines and take nothing
// from. A namespace is only seen from another assembly through a type in it.
namespace Stores
{
    internal static class Namespace
    {
    }
}

namespace UnityEngine.UI
{
    internal static class Namespace
    {
    }
}

namespace UnityEngine.Purchasing
{
    internal static class Namespace
    {
    }
}
