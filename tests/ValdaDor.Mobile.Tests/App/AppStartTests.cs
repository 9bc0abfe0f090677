/*
 * Checks the app against its debug settings and its pages, both tests using one started app. The
 * first test to call StartApp starts it, and later calls get the same instance. Each concrete page
 * type under ValdaDor.Mobile.Views is then opened by name through the app's navigation service on
 * the UI thread.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ValdaDor.Mobile.Platform.Services.AppSettings;
using Xamarin.Forms;
using Xunit;
using EnvironmentType = ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.Environment.EnvironmentType;

namespace ValdaDor.Mobile.Tests.App
{
    /// <summary>
    /// Starts the app as the host does (MainActivity under the Android stand-in) and opens every page
    /// that Config registers through the app's own container and navigation.
    /// </summary>
    [Collection("App")]
    public class AppStartTests
    {
        private static readonly object Gate = new object();
        private static Mobile.App _app;

        /// <summary>
        /// The lock and the static field start the app at most once per process, so tests that call
        /// this at the same time share one start.
        /// </summary>
        private static Mobile.App StartApp()
        {
            lock (Gate)
            {
                if (_app == null)
                {
                    Start.FreshStart.ForgetCachedSettings();
                    _app = (Mobile.App)PhoneHost.Phone.Start().LoadedApplication;
                }
                return _app;
            }
        }

        [Fact]
        public void Settings_load_from_the_embedded_debug_file()
        {
            StartApp();

            Assert.Equal(EnvironmentType.Debug, AppSettingsManager.Settings.Environment);
            Assert.Equal("http://127.0.0.1:5080/", AppSettingsManager.Settings["AppSettings:Services:WebServer"]);
            Assert.Equal("", AppSettingsManager.Settings["AppSettings:Syncfusion:ApiKey"]);
        }

        [Fact]
        public async Task Every_registered_page_is_created_through_navigation()
        {
            var app = StartApp();
            // Only concrete, non-generic Page types qualify, and sorting by full name keeps the
            // order the same on every run.
            var pages = typeof(Mobile.App).Assembly.GetTypes()
                .Where(t => typeof(Page).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition
                            && t.Namespace != null && t.Namespace.StartsWith("ValdaDor.Mobile.Views"))
                .OrderBy(t => t.FullName)
                .ToList();
            Assert.NotEmpty(pages);

            foreach (var page in pages)
            {
                // Each page is navigated to by its class name under a NavigationPage, on the UI
                // thread through OnUi. A failed result carries the exception that the assertion
                // message reports.
                var result = await Jobs.JobSteps.OnUi(() => app.NavigationService.NavigateAsync("/NavigationPage/" + page.Name));
                Assert.True(result.Success, $"{page.FullName} could not be created: {result.Exception}");
            }
        }
    }
}
