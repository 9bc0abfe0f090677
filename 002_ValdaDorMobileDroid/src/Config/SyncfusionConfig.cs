/*
 * Post-Forms initialization hook whose method body is empty, so calling it does nothing.
 */
namespace ValdaDor.Mobile.Droid.Config
{
    public static class SyncfusionConfig
    {
        public static void InitializePostForms()
        {
        }
    }
}
