// Stand-in for the Android platform: namespaces the app names in using directives without calling
// any of their types. A namespace exists only with a type in it, so each holds an internal marker.
namespace Android.Graphics.Drawables { internal static class NamespaceMarker { } }
namespace Android.Media.Browse { internal static class NamespaceMarker { } }
namespace Android.Preferences { internal static class NamespaceMarker { } }
namespace Android.Provider { internal static class NamespaceMarker { } }
namespace Android.Renderscripts { internal static class NamespaceMarker { } }
namespace Android.Speech.Tts { internal static class NamespaceMarker { } }
namespace Android.Text.Style { internal static class NamespaceMarker { } }
namespace Android.Util { internal static class NamespaceMarker { } }
namespace AndroidX.AppCompat.Widget { internal static class NamespaceMarker { } }
namespace AndroidX.Core.View { internal static class NamespaceMarker { } }
namespace Java.Util { internal static class NamespaceMarker { } }
