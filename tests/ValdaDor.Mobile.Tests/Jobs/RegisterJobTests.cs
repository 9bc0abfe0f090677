using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using PhoneHost;
using Syncfusion.XForms.TextInputLayout;
using ValdaDor.Mobile.Droid;
using ValdaDor.Mobile.Tests.Server;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static ValdaDor.Mobile.Tests.Jobs.JobSteps;

namespace ValdaDor.Mobile.Tests.Jobs
{
    /// <summary>
    /// Register with a one-time PIN: from the login page's "Sign up" to the register page, a submit
    /// with no e-mail or number, then a new company address; the PIN the server sends (its outbox
    /// on the console) is entered wrong and then right, and the password she then chooses signs her in.
    /// A known mobile number, with its country code picked, is sent a PIN too.
    /// </summary>
    [Collection("Server")]
    public class RegisterJobTests
    {
        [Fact]
        public void A_new_user_registers_and_signs_in_with_the_pin_sent_to_her()
        {
            Environment.SetEnvironmentVariable("VALDADOR_APPDATA", Directory.CreateTempSubdirectory("valdador-register").FullName);
            Start.FreshStart.ForgetCachedSettings();
            PageDialogs.Clear();
            var console = Console.Out;
            var outbox = new StringWriter();
            Console.SetOut(TextWriter.Synchronized(outbox));
            try
            {
                Register(outbox);
            }
            finally
            {
                Console.SetOut(console);
            }
        }

        [Fact]
        public void A_known_mobile_number_is_sent_a_pin()
        {
            Environment.SetEnvironmentVariable("VALDADOR_APPDATA", Directory.CreateTempSubdirectory("valdador-register").FullName);
            Start.FreshStart.ForgetCachedSettings();
            var activity = (MainActivity)Phone.Start();
            var login = Phone.WaitForPage(activity, TimeSpan.FromSeconds(60), TimeSpan.FromSeconds(1));
            Tap(JobSteps.Views(login).OfType<Label>().SelectMany(l => l.FormattedText?.Spans ?? Enumerable.Empty<Span>()).Single(s => s.Text == " Sign up"));
            var register = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            var fields = JobSteps.Views(register).OfType<SfTextInputLayout>().ToList();
            Pick(activity, () => Tap(fields.Single(f => f.Hint == "Code")), "South Africa");
            Type(JobSteps.Views(fields.Single(f => f.Hint == "Number")).OfType<Entry>().Single(), "0821234567");
            Press(JobSteps.Views(register).OfType<Button>().Single(b => b.Text == "Submit"));
            var otp = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("OtpScreenPage", otp?.GetType().Name);
            Assert.Contains(JobSteps.Views(otp).OfType<Label>(), l => l.Text == "Please enter the One-Time Pin sent to your Mobile Number: 0821234567");
        }

        private static void Register(StringWriter outbox)
        {
            var activity = Phone.Start();
            var login = Phone.WaitForPage(activity, TimeSpan.FromSeconds(60), TimeSpan.FromSeconds(1));
            Assert.Equal("LoginPage", login?.GetType().Name);
            var signUp = JobSteps.Views(login).OfType<Label>().SelectMany(l => l.FormattedText?.Spans ?? Enumerable.Empty<Span>()).Single(s => s.Text == " Sign up");
            Tap(signUp);
            var register = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("RegisterPage", register?.GetType().Name);

            // Neither an e-mail address nor a mobile number: the fields say so and nothing is sent.
            var submit = JobSteps.Views(register).OfType<Button>().Single(b => b.Text == "Submit");
            var emailLayout = JobSteps.Views(register).OfType<SfTextInputLayout>().First();
            Press(submit);
            Assert.True(emailLayout.HasError);
            Assert.Equal("A valid Email Address is required", emailLayout.ErrorText);
            Assert.Same(register, Phone.CurrentPage(activity));
            Assert.DoesNotContain("[outbox]", outbox.ToString());

            // An address of the company's domain: the server makes the account and sends a PIN.
            Type(JobSteps.Views(emailLayout).OfType<Entry>().Single(), "sipho@valdademo.test");
            Press(submit);
            var otp = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("OtpScreenPage", otp?.GetType().Name);
            Assert.Contains(JobSteps.Views(otp).OfType<Label>(), l => l.Text == "Please enter the One-Time Pin sent to your Email Address: sipho@valdademo.test");
            var pin = Regex.Match(outbox.ToString(), @"\[outbox\] one-time PIN for sipho@valdademo\.test \([^)]*\): (\S+)").Groups[1].Value;
            Assert.NotEmpty(pin);

            // No PIN is refused with the field's message, and a wrong PIN with an alert; the screen stays.
            var pinEntry = JobSteps.Views(otp).OfType<Entry>().Single();
            var otpSubmit = JobSteps.Views(otp).OfType<Button>().Single(b => b.Text == "Submit");
            var pinLayout = Around(pinEntry).OfType<SfTextInputLayout>().First();
            Press(otpSubmit);
            Assert.True(Until(() => pinLayout.HasError), "no message for an empty PIN");
            Assert.Equal("Please enter the OTP you received", pinLayout.ErrorText);
            Type(pinEntry, pin == "000000" ? "111111" : "000000");
            Press(otpSubmit);
            Assert.True(Until(() => PageDialogs.Shown.Any()), "no message for a wrong PIN");
            Assert.Equal("Sign In Failed", PageDialogs.Shown.Single().Title);
            Assert.True(Until(() => otpSubmit.IsVisible));
            Assert.Same(otp, Phone.CurrentPage(activity));

            // The PIN sent signs her in and asks for a password of her own, which then signs her in.
            Type(pinEntry, pin);
            Press(otpSubmit);
            var reset = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("ResetPasswordPage", reset?.GetType().Name);
            var passwords = JobSteps.Views(reset).OfType<Entry>().ToList();
            Type(passwords[0], "Joined#2026");
            Type(passwords[1], "Joined#2026");
            Press(JobSteps.Views(reset).OfType<Button>().Single(b => b.Text == "Reset Password"));
            Assert.True(Until(() => Phone.CurrentPage(activity)?.GetType().Name is "SiteMessagePage" or "HomePage"), "her new password did not sign her in");
        }
    }
}
