// Stand-in for plugin namespaces the game's files import without using anything from them (an
// anti-cheat store, Spine, store and utility libraries). A namespace in a referenced assembly exists
// only through a type, so each holds one internal marker.
namespace Stores { internal static class NamespaceMarker { } }
namespace CodeStage.AntiCheat.Storage { internal static class NamespaceMarker { } }
namespace Spine.Unity { internal static class NamespaceMarker { } }
namespace FenvoVan { internal static class NamespaceMarker { } }
namespace com.velsalia { internal static class NamespaceMarker { } }
namespace com.velsalia.common.item { internal static class NamespaceMarker { } }
namespace utils_lib { internal static class NamespaceMarker { } }
namespace SUPERCHALLENGE { internal static class NamespaceMarker { } }
namespace ooparts.pg { internal static class NamespaceMarker { } }
namespace GLE { internal static class NamespaceMarker { } }
