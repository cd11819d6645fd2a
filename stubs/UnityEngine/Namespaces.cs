// Stand-in for the Unity engine: namespaces that the game's files import and use nothing from. A namespace is seen
// from another assembly only through a type in it, so each holds one internal marker.
namespace UnityEngine.UI { internal static class Imported { } }
namespace UnityEngine.EventSystems { internal static class Imported { } }
namespace UnityEngine.Advertisements { internal static class Imported { } }
