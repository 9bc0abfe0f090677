// Stands in for Android.App (Activity, NotificationImportance) of the Android SDK binding
// (Mono.Android). No Android system runs here: the host creates the activity and calls Create,
// which does what the system does when it starts an activity, namely call OnCreate.
using Android.Content;
using Android.OS;

namespace Android.App
{
    public class Activity : Context
    {
        /// <summary>Called by the host in place of the Android system starting this activity.</summary>
        public void Create(Bundle savedInstanceState = null)
        {
            OnCreate(savedInstanceState);
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }
    }

    /// <summary>Importance of a notification channel; the numbers are Android's own.</summary>
    public enum NotificationImportance
    {
        Default = 3,
        High = 4,
        Max = 5
    }
}
