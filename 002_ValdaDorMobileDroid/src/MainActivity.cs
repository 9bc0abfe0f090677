using Android.OS;
using ValdaDor.Mobile.Droid.Config;

namespace ValdaDor.Mobile.Droid
{
    /// <summary>
    /// The activity Android starts: sets up Forms, Firebase and push, then loads the app with the
    /// Android registrations.
    /// </summary>
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            SyncfusionConfig.InitializePostForms();
            FirebaseConfig.Init(this);
            PushNotificationConfig.Init(this);

            LoadApplication(new App(new AndroidInitializer()));
        }
    }
}
