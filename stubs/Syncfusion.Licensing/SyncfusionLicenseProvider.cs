// Stands in for Syncfusion.Licensing's licence provider. The app registers its key at start-up;
// here the key is taken and nothing is unlocked or checked, and no key ships with the app.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        public static void RegisterLicense(string licenseKey)
        {
        }
    }
}
