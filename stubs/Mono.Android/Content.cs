// Stands in for Android.Content.Context of the Android SDK binding (Mono.Android).
// A headless host has no Android system; a Context here is only the object that activities are
// and that start-up code (Forms.Init, Firebase, push set-up) is handed.
namespace Android.Content
{
    public abstract class Context
    {
    }
}
