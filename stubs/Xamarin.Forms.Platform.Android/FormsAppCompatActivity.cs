// Stands in for Xamarin.Forms.Platform.Android.FormsAppCompatActivity of the Android platform of
// Xamarin.Forms (Xamarin.Forms.Platform.Android). No native views are made: LoadApplication keeps
// the application (LoadedApplication), marks its pages as shown on a platform so that what they
// queue for the platform (alerts, action sheets) goes out, and starts it.
using System;
using System.Collections.Generic;
using Android.App;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        /// <summary>The application handed to LoadApplication; its MainPage is what the screen shows.</summary>
        public Application LoadedApplication { get; private set; }

        protected void LoadApplication(Application application)
        {
            if (application == null)
            {
                throw new ArgumentNullException(nameof(application));
            }

            LoadedApplication = application;
            Application.Current = application;
            AppLinks.AndroidAppLinks.GiveTo(application);

            application.DescendantAdded += (sender, e) => ShowOnPlatform(e.Element);
            application.ModalPushing += (sender, e) => ShowOnPlatform(e.Modal);
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage) && application.MainPage != null)
                {
                    ShowOnPlatform(application.MainPage);
                }
            };
            ShowOnPlatform(application);

            application.SendStart();
        }

        /// <summary>Marks the element and every page under it as shown on the platform.</summary>
        private static void ShowOnPlatform(Element element)
        {
            var pending = new Stack<Element>();
            pending.Push(element);
            while (pending.Count > 0)
            {
                var current = pending.Pop();
                if (current is Page page && !page.IsPlatformEnabled)
                {
                    page.IsPlatformEnabled = true;
                }

                foreach (var child in ((IElementController)current).LogicalChildren)
                {
                    pending.Push(child);
                }
            }
        }
    }
}
