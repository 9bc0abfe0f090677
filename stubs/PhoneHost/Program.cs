// Stands in for the Android host: starts the app and prints the page it comes to, with the alerts
// shown on the way and the errors the app reports. Given an e-mail address and a password, it signs
// in on the login page as a user would and prints the page that the sign-in comes to.
using System;
using System.Diagnostics;
using System.Linq;
using Raygun4Xamarin.Forms;
using ValdaDor.Mobile.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace PhoneHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Trace.Listeners.Add(new ConsoleTraceListener(true));
            var reported = 0;
            void printErrors()
            {
                var reports = RaygunClient.SentReports;
                for (; reported < reports.Count; reported++)
                    Console.Error.WriteLine($"App error: {reports[reported].Exception}");
            }

            var activity = Phone.Start();
            var page = Phone.WaitForPage(activity, TimeSpan.FromSeconds(60), TimeSpan.FromSeconds(3), printErrors);
            if (page != null && args.Length == 2)
                page = signIn(activity, args[0], args[1], printErrors);
            printErrors();
            foreach (var dialog in PageDialogs.Shown)
                Console.WriteLine($"{dialog.Kind}: {dialog.Title} - {dialog.Message} -> {dialog.Answer}");

            if (page == null)
            {
                Console.Error.WriteLine("The app showed no page.");
                return 1;
            }

            foreach (var line in Phone.OnUi(() => Phone.Describe(page).ToList()))
                Console.WriteLine(line);
            return 0;
        }

        // Types as a user does: the e-mail address and Login (the page then asks for the
        // password), then the password and Login again.
        private static Page signIn(MainActivity activity, string email, string password, Action whileWaiting)
        {
            foreach (var (text, isPassword) in new[] { (email, false), (password, true) })
            {
                var typed = Phone.OnUi(() =>
                {
                    var page = Phone.CurrentPage(activity);
                    var entry = Phone.Tree(page).OfType<Entry>().FirstOrDefault(e => e.IsPassword == isPassword);
                    var login = Phone.Tree(page).OfType<Button>().FirstOrDefault(b => b.Text == "Login");
                    if (entry == null || login == null)
                        return false;
                    entry.Text = text;
                    login.Command.Execute(login.CommandParameter);
                    return true;
                });
                if (!typed)
                    break;
                Phone.WaitForPage(activity, TimeSpan.FromSeconds(60), TimeSpan.FromSeconds(3), whileWaiting);
            }

            return Phone.CurrentPage(activity);
        }
    }
}
