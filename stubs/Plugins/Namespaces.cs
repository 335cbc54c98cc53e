// Stands in for the Unity assets whose namespaces the scripts import but whose types they don't
// use (MaterialUI, the framework namespaces, the web-view sample namespace, AssetBundles). C# needs
// a type in a namespace for a using directive to resolve, so each holds one internal placeholder.
namespace MaterialUI { internal static class NamespacePlaceholder { } }
namespace DRARITECFramework { internal static class NamespacePlaceholder { } }
namespace DRARITECFramework.Games { internal static class NamespacePlaceholder { } }
namespace DTIPlugin { internal static class NamespacePlaceholder { } }
namespace AssetBundles { internal static class NamespacePlaceholder { } }
