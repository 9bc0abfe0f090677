// Stands in for Android.Runtime.ResourceIdManager of the Android SDK binding (Mono.Android).
// On a phone it copies the resource ids of referenced libraries into the app's Resource class;
// here no library brings Android resources, so the ids the app's Resource class holds stay as they are.
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
