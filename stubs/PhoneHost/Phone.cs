// Stands in for the Android system's part in starting the app: it creates MainActivity, starts it
// (Activity.Create, which calls OnCreate) on the app's main thread with the app's documents in its
// data folder, and finds the page on screen and what it shows. As on a phone, what touches the app
// (start, touches, reading the screen) runs on its main thread (OnUi).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Prism.Common;
using ValdaDor.Mobile.Droid;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PhoneHost
{
    public static class Phone
    {
        /// <summary>Starts the app as Android starts its launcher activity.</summary>
        public static MainActivity Start()
        {
            // On Android the app's documents folder is its data folder.
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", FileSystem.AppDataDirectory);
            return OnUi(() =>
            {
                var activity = new MainActivity();
                activity.Create();
                return activity;
            });
        }

        /// <summary>Runs the work on the app's main thread, after what is queued there, and waits for its result.</summary>
        public static T OnUi<T>(Func<T> work)
        {
            if (Looper.MainLooper.IsCurrentThread)
                return work();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            new Handler(Looper.MainLooper).Post(() =>
            {
                try { done.SetResult(work()); }
                catch (Exception e) { done.SetException(e); }
            });
            if (Task.WaitAny(new Task[] { done.Task }, TimeSpan.FromMinutes(1)) < 0)
                throw new TimeoutException("The app's main thread did not answer within a minute.");
            return done.Task.GetAwaiter().GetResult();
        }

        public static void OnUi(Action work) => OnUi(() => { work(); return true; });

        /// <summary>The page on screen: the top modal page, else MainPage, down through navigation, tabbed and flyout pages.</summary>
        public static Page CurrentPage(MainActivity activity)
        {
            return OnUi(() => PageUtilities.GetCurrentPage(activity.LoadedApplication?.MainPage));
        }

        /// <summary>
        /// Waits until the app has come to a page and stayed on it for the settle time (start-up
        /// navigation goes on past the entry page); null when that does not happen in time.
        /// </summary>
        public static Page WaitForPage(MainActivity activity, TimeSpan timeout, TimeSpan settle, Action whileWaiting = null)
        {
            var clock = Stopwatch.StartNew();
            Page seen = null;
            var seenSince = TimeSpan.Zero;
            while (clock.Elapsed < timeout)
            {
                whileWaiting?.Invoke();
                var page = CurrentPage(activity);
                if (page != seen)
                {
                    seen = page;
                    seenSince = clock.Elapsed;
                }
                else if (page != null && clock.Elapsed - seenSince >= settle)
                {
                    return page;
                }

                Thread.Sleep(100);
            }

            return null;
        }

        /// <summary>The page's type and title, then the texts of its visible labels, entries and buttons in tree order.</summary>
        public static IEnumerable<string> Describe(Page page)
        {
            yield return $"{page.GetType().FullName}: {page.Title}";
            foreach (var element in Tree(page))
            {
                switch (element)
                {
                    case Label label:
                        yield return $"  Label: {label.Text ?? label.FormattedText?.ToString()}";
                        break;
                    case Entry entry:
                        yield return $"  Entry: {entry.Text} ({entry.Placeholder})";
                        break;
                    case Button button:
                        yield return $"  Button: {button.Text}";
                        break;
                }
            }
        }

        /// <summary>The visible elements under an element, each before those under it.</summary>
        internal static IEnumerable<Element> Tree(Element element)
        {
            return ((IElementController)element).LogicalChildren
                .Where(child => !(child is VisualElement visual) || visual.IsVisible)
                .SelectMany(child => new[] { child }.Concat(Tree(child)));
        }
    }
}
