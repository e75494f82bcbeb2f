// Stand-in namespaces that src/ only names in a using (Unity UI, serialization, event system, SmartLocalization).
namespace UnityEngine.UI { internal static class Placeholder { } }
namespace UnityEngine.Serialization { internal static class Placeholder { } }
namespace UnityEngine.EventSystems { internal static class Placeholder { } }
namespace SmartLocalization { internal static class Placeholder { } }
