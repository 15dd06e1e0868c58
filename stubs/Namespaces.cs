// Plug-in namespaces the code imports without using any of their types (HOTween, InControl, RAIN,
// MasterAudio, DataCortex, MiniJSON). A namespace reaches another assembly only with a type in it,
// so each holds one internal marker class.
namespace Holoville.HOTween { internal static class Marker { } }
namespace InControl { internal static class Marker { } }
namespace RAIN.Core { internal static class Marker { } }
namespace RAIN.Action { internal static class Marker { } }
namespace RAIN.Memory { internal static class Marker { } }
namespace DarkTonic.MasterAudio { internal static class Marker { } }
namespace DataCortex { internal static class Marker { } }
namespace MiniJSON { internal static class Marker { } }
