/*
 * Starts the app against an empty app-data directory and checks that the first page shown is the
 * login page.
 */
using System;
using System.IO;
using PhoneHost;
using Xunit;

namespace ValdaDor.Mobile.Tests.Start
{
    /// <summary>
    /// Tests in the "App" collection run one at a time, because they share process-wide state.
    /// </summary>
    [Collection("App")]
    public class AppEntryTests
    {
        [Fact]
        public void A_new_install_comes_to_the_login_page()
        {
            // A new temporary directory as app data makes this run look like a new install.
            Environment.SetEnvironmentVariable("VALDADOR_APPDATA", Directory.CreateTempSubdirectory("valdador-start").FullName);

            // Cached settings must be cleared before Start, or the app reuses settings already
            // loaded in this process.
            FreshStart.ForgetCachedSettings();
            var activity = Phone.Start();
            var page = Phone.WaitForPage(activity, TimeSpan.FromSeconds(60), TimeSpan.FromSeconds(2));

            Assert.NotNull(page);
            Assert.Equal("LoginPage", page.GetType().Name);
        }
    }
}
