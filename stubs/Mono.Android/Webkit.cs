// Stands in for the Android.Webkit namespace of the Android SDK binding (Mono.Android).
// The Android head names this namespace in a using but calls none of its types, so it holds only
// this internal marker that makes the namespace exist.
namespace Android.Webkit
{
    internal static class NamespaceMarker
    {
    }
}
