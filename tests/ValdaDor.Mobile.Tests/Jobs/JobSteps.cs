using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using PhoneHost;
using ValdaDor.Mobile.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace ValdaDor.Mobile.Tests.Jobs
{
    /// <summary>
    /// What a user does on a page, for the job tests: press a button, tap a view, find the views
    /// under a page, and wait until the app has done something. Each step runs on the app's main
    /// thread, as a user's touches arrive there, and waits for it; OnUi does the same for reading
    /// or changing a page in other ways.
    /// </summary>
    internal static class JobSteps
    {
        public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Starts the app as the host does on a new install, signs the user in on the login page and
        /// reads the site messages, and returns the activity once home (or the page named) is on screen.
        /// </summary>
        public static FormsAppCompatActivity SignIn(string email, string password, string comesTo = "HomePage")
        {
            Environment.SetEnvironmentVariable("VALDADOR_APPDATA", Directory.CreateTempSubdirectory("valdador-job").FullName);
            Start.FreshStart.ForgetCachedSettings();
            PageDialogs.Clear();
            var activity = Phone.Start();
            var login = Phone.WaitForPage(activity, TimeSpan.FromSeconds(60), TimeSpan.FromSeconds(1));
            var entries = Views(login).OfType<Entry>().ToList();
            var loginButton = Views(login).OfType<Button>().Single(b => b.Text == "Login");
            Type(entries.Single(e => !e.IsPassword), email);
            Press(loginButton);
            Until(() => OnScreen(entries.Single(e => e.IsPassword)) && loginButton.IsVisible);
            Type(entries.Single(e => e.IsPassword), password);
            Press(loginButton);
            var home = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            for (var read = 0; home?.GetType().Name == "SiteMessagePage" && read < 5; read++)
            {
                Press(Views(home).OfType<Button>().First(b => b.IsVisible));
                home = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            }
            Xunit.Assert.Equal(comesTo, home?.GetType().Name);
            return activity;
        }

        // A press fires the button's Clicked and its command, as a finger does.
        public static void Press(Button button) => OnUi(() => button.SendClicked());

        // Typing into an entry or editor.
        public static void Type(InputView input, string text) => OnUi(() => input.Text = text);

        // A tap lands on the nearest view around the element that has a tap recogniser.
        public static void Tap(Element element) => OnUi(() =>
        {
            var view = Around(element).OfType<View>().First(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any());
            view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view);
        });

        // A tap on a link that is a part of a label's text.
        public static void Tap(Span span) => OnUi(() =>
            span.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(Around(span).OfType<View>().First()));

        // Opens an item of the app menu (the main page's last tab) and returns the page it leads to.
        public static Page OpenFromMenu(FormsAppCompatActivity activity, string item)
        {
            var main = (TabbedPage)activity.LoadedApplication.MainPage;
            OnUi(() => main.CurrentPage = main.Children.Last());
            return TapThrough((MainActivity)activity, OnUi(() => ((NavigationPage)main.CurrentPage).CurrentPage), item);
        }

        public static void OnUi(Action work) => Phone.OnUi(work);

        public static T OnUi<T>(Func<T> work) => Phone.OnUi(work);

        public static IEnumerable<Element> Views(Element element) => OnUi(() =>
            ((IElementController)element).LogicalChildren.SelectMany(child => new[] { child }.Concat(Views(child))).ToList());

        public static bool Until(Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            while (!OnUi(done))
            {
                if (clock.Elapsed > Timeout)
                    return false;
                Thread.Sleep(50);
            }
            return true;
        }

        public static IEnumerable<Element> Around(Element element) => OnUi(() =>
        {
            var around = new List<Element>();
            for (; element != null; element = element.Parent)
                around.Add(element);
            return around;
        });

        // Whether the element and every view around it are visible, so the user sees it.
        public static bool OnScreen(Element element) => Around(element).OfType<VisualElement>().All(v => v.IsVisible);

        // Waits for a label that reads the text, taps it and returns the page the app comes to.
        public static Page TapThrough(MainActivity activity, Page page, string text)
        {
            Xunit.Assert.True(Until(() => Views(page).OfType<Label>().Any(l => l.Text == text)), page.GetType().Name + " shows no " + text);
            Tap(Views(page).OfType<Label>().First(l => l.Text == text));
            return Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
        }

        // Opens the menu's notifications in their General category, taps the message with this
        // subject and waits until the app has come to the page the message opens.
        public static void TapNotification(MainActivity activity, string subject, string comesTo)
        {
            var messages = TapThrough(activity, OpenFromMenu(activity, "Notifications"), "General");
            Xunit.Assert.True(Until(() => ProfileJobTests.LabelOf(messages, subject) != null), $"no {subject} notification is listed");
            Tap(ProfileJobTests.LabelOf(messages, subject));
            Xunit.Assert.True(Until(() => Phone.CurrentPage(activity)?.GetType().Name == comesTo), $"the {subject} notification did not open {comesTo}");
        }

        // Opens a picker, taps the row whose text starts with the value and waits until the picker
        // has closed back to the page.
        public static void Pick(MainActivity activity, Action open, string value)
        {
            var page = Phone.CurrentPage(activity);
            open();
            Xunit.Assert.True(Until(() => Phone.CurrentPage(activity) != page), "no picker for " + value);
            var picker = Phone.CurrentPage(activity);
            View Row() => Views(picker).OfType<View>().FirstOrDefault(v => ((v as Label)?.Text ?? (v as Button)?.Text)?.StartsWith(value) == true
                && OnScreen(v));
            Xunit.Assert.True(Until(() => Row() != null), "the picker shows no row that reads " + value);
            Tap(Row());
            Xunit.Assert.True(Until(() => Phone.CurrentPage(activity) == page), "the picker did not close on " + value);
        }

        // The camera takes the photo when the attachment menu that open shows offers it.
        public static void TakePhoto(Action openMenu)
        {
            var photo = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".jpg");
            File.WriteAllBytes(photo, new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
            Plugin.Media.CrossMedia.QueuePhoto(photo);
            PageDialogs.NextActionSheetAnswer = "Take a Photo";
            openMenu();
        }

        // From home the approvals open on their travel tab; returns their tabs.
        public static TabbedPage OpenApprovals(MainActivity activity)
        {
            var home = Phone.CurrentPage(activity);
            Xunit.Assert.True(Until(() => Views(home).OfType<Label>().Any(l => l.Text == "APPROVALS")), "home shows no approvals");
            Tap(Views(home).OfType<Label>().First(l => l.Text == "APPROVALS"));
            Xunit.Assert.True(Until(() => Phone.CurrentPage(activity)?.GetType().Name == "TravelApprovalTabPage"), "the approvals did not open");
            return (TabbedPage)Phone.CurrentPage(activity).Parent;
        }
    }
}
