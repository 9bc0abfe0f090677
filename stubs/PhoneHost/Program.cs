// Stands in for the Android host: starts the app and prints the page it comes to, with the alerts
// shown on the way and the errors the app reports.
using System;
using System.Diagnostics;
using Raygun4Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace PhoneHost
{
    public static class Program
    {
        public static int Main()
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
            printErrors();
            foreach (var dialog in PageDialogs.Shown)
                Console.WriteLine($"{dialog.Kind}: {dialog.Title} - {dialog.Message} -> {dialog.Answer}");

            if (page == null)
            {
                Console.Error.WriteLine("The app showed no page.");
                return 1;
            }

            foreach (var line in Phone.Describe(page))
                Console.WriteLine(line);
            return 0;
        }
    }
}
