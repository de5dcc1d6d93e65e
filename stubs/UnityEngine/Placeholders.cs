// Stand-in of the namespaces the scripts import without using anything from them.
namespace Unity.VisualScripting
{
    internal static class Unused
    {
    }
}

namespace UnityEngine.UIElements
{
    internal static class Unused
    {
    }
}

namespace UnityEngine.Audio
{
    internal static class Unused
    {
    }
}
