// Stand-in for the Unity engine (UnityEngine.Rendering, UnityEngine.EventSystems): namespaces src names in using lines only.
namespace UnityEngine.Rendering
{
}

namespace UnityEngine.EventSystems
{
}
