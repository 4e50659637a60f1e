// Namespaces of the engine that the game's files import without using anything from them. A namespace
// in a referenced assembly exists only through a type, so each holds one internal marker.
namespace UnityEngine.EventSystems { internal static class NamespaceMarker { } }
namespace UnityEngine.Networking { internal static class NamespaceMarker { } }
namespace UnityEngine.Analytics { internal static class NamespaceMarker { } }
namespace UnityEngine.Purchasing { internal static class NamespaceMarker { } }
namespace UnityEngine.SocialPlatforms { internal static class NamespaceMarker { } }
namespace UnityEngine.Assertions { internal static class NamespaceMarker { } }
namespace UnityEngineInternal { internal static class NamespaceMarker { } }
