/*
 * Initializes Firebase and Xamarin.Forms Android app-link support, both against the given main
 * activity.
 */
using Android.OS;
using Firebase;
using Xamarin.Forms.Platform.Android.AppLinks;

namespace ValdaDor.Mobile.Droid.Config
{
    public class FirebaseConfig
    {
        public static void Init(MainActivity mainActivity)
        {
            FirebaseApp.InitializeApp(mainActivity);
            AndroidAppLinks.Init(mainActivity);
        }
    }
}
