// Stands in for Xamarin.Forms.Platform.Android.FormsAppCompatActivity of the Android platform of
// Xamarin.Forms (Xamarin.Forms.Platform.Android). No native views are made: LoadApplication keeps
// the application (LoadedApplication), marks its pages as shown on a platform so that what they
// queue for the platform (alerts, action sheets) goes out, tells pages when they come on screen or
// leave it (Appearing / Disappearing, as a phone's renderers do), and starts it.
using System;
using System.Collections.Generic;
using System.Linq;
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

            application.DescendantAdded += (sender, e) => { ShowOnPlatform(e.Element); ItemsViews.Show(e.Element); RefreshOnScreen(); };
            application.DescendantRemoved += (sender, e) => RefreshOnScreen();
            application.ModalPushing += (sender, e) => ShowOnPlatform(e.Modal);
            application.ModalPushed += (sender, e) => RefreshOnScreen();
            application.ModalPopped += (sender, e) => RefreshOnScreen();
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage) && application.MainPage != null)
                {
                    ShowOnPlatform(application.MainPage);
                    RefreshOnScreen();
                }
            };
            ShowOnPlatform(application);

            application.SendStart();
            RefreshOnScreen();
        }

        private List<Page> _onScreen = new List<Page>();
        private readonly HashSet<Page> _watched = new HashSet<Page>();

        /// <summary>
        /// Works out which pages are on screen (the top modal page, else MainPage, down through the
        /// current page of navigation and tabbed pages and both halves of a flyout page) and sends
        /// Disappearing to those that left and Appearing to those that came.
        /// </summary>
        private void RefreshOnScreen()
        {
            var application = LoadedApplication;
            var top = application?.MainPage?.Navigation.ModalStack.LastOrDefault() ?? application?.MainPage;
            var now = new List<Page>();
            var pending = new Queue<Page>();
            if (top != null)
            {
                pending.Enqueue(top);
            }

            while (pending.Count > 0)
            {
                var page = pending.Dequeue();
                now.Add(page);
                Watch(page);
                switch (page)
                {
                    case NavigationPage navigation when navigation.CurrentPage != null:
                        pending.Enqueue(navigation.CurrentPage);
                        break;
                    case TabbedPage tabbed when tabbed.CurrentPage != null:
                        pending.Enqueue(tabbed.CurrentPage);
                        break;
                    case FlyoutPage flyout:
                        if (flyout.Flyout != null) pending.Enqueue(flyout.Flyout);
                        if (flyout.Detail != null) pending.Enqueue(flyout.Detail);
                        break;
                }
            }

            var left = _onScreen.Where(p => !now.Contains(p)).ToList();
            var came = now.Where(p => !_onScreen.Contains(p)).ToList();
            _onScreen = now;
            foreach (var page in left)
            {
                ((IPageController)page).SendDisappearing();
            }

            foreach (var page in came)
            {
                ((IPageController)page).SendAppearing();
            }
        }

        private void Watch(Page page)
        {
            if (!_watched.Add(page))
            {
                return;
            }

            page.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(NavigationPage.CurrentPage) || e.PropertyName == nameof(FlyoutPage.Detail))
                {
                    RefreshOnScreen();
                }
            };
            if (page is NavigationPage navigationPage)
            {
                navigationPage.Pushed += (sender, e) => RefreshOnScreen();
                navigationPage.Popped += (sender, e) => RefreshOnScreen();
                navigationPage.PoppedToRoot += (sender, e) => RefreshOnScreen();
            }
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
