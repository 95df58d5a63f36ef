// Outside namespaces that a src file imports with `using` but takes nothing from (EvtaZo, CompleteProject, LoLSDK,
// Prime31, UnityEngine.UI). A namespace without a type in it is not seen from another assembly, so each holds one
// internal marker class and nothing else.
namespace EvtaZo
{
    internal static class NamespaceMarker { }
}

namespace CompleteProject
{
    internal static class NamespaceMarker { }
}

namespace LoLSDK
{
    internal static class NamespaceMarker { }
}

namespace Prime31
{
    internal static class NamespaceMarker { }
}

namespace UnityEngine.UI
{
    internal static class NamespaceMarker { }
}
