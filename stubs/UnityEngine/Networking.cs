// Stand-in for the UnityEngine.Networking namespace: the scripts import it but use none of its types. C# needs
// a type in a namespace for a using directive to resolve, so it holds one internal placeholder.
namespace UnityEngine.Networking { internal static class NamespacePlaceholder { } }
