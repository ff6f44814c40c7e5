// Stand-in for Unity's UnityEngine.Rendering: ChatManager imports the namespace and uses none of it.
namespace UnityEngine.Rendering
{
    internal static class Namespace
    {
    }
}
