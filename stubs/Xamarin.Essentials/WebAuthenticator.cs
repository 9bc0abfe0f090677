// Stands in for Xamarin.Essentials WebAuthenticator. A sign-in service is not rebuilt: the
// headless host has no browser, so AuthenticateAsync asks the host's or a test's SignIn function
// for the callback uri that the sign-in pages would end on, and reads the result from that uri's
// query and fragment. With no SignIn set, the user closes the browser (TaskCanceledException).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class WebAuthenticatorOptions
    {
        public Uri Url { get; set; }

        public Uri CallbackUrl { get; set; }

        public bool PrefersEphemeralWebBrowserSession { get; set; }
    }

    public class WebAuthenticatorResult
    {
        public WebAuthenticatorResult(Uri callbackUrl)
        {
            foreach (var part in new[] { callbackUrl.Query, callbackUrl.Fragment })
            {
                foreach (var pair in part.TrimStart('?', '#').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var split = pair.Split(new[] { '=' }, 2);
                    Properties[Uri.UnescapeDataString(split[0])] =
                        split.Length > 1 ? Uri.UnescapeDataString(split[1].Replace('+', ' ')) : string.Empty;
                }
            }
        }

        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>(StringComparer.Ordinal);

        public string AccessToken => Properties.TryGetValue("access_token", out var token) ? token : null;
    }

    public static class WebAuthenticator
    {
        private static readonly List<WebAuthenticatorOptions> RequestList = new List<WebAuthenticatorOptions>();

        /// <summary>Plays the sign-in pages: given the request, returns the callback uri they end on.</summary>
        public static Func<WebAuthenticatorOptions, Uri> SignIn { get; set; }

        /// <summary>Every sign-in that the app started, oldest first.</summary>
        public static IReadOnlyList<WebAuthenticatorOptions> Requests
        {
            get { lock (RequestList) return RequestList.ToList(); }
        }

        public static Task<WebAuthenticatorResult> AuthenticateAsync(WebAuthenticatorOptions options)
        {
            if (options?.Url == null || options.CallbackUrl == null)
            {
                throw new ArgumentNullException(nameof(options));
            }

            lock (RequestList) RequestList.Add(options);

            var signIn = SignIn;
            var callback = signIn?.Invoke(options);
            if (callback == null)
            {
                throw new TaskCanceledException("The user closed the sign-in browser.");
            }

            return Task.FromResult(new WebAuthenticatorResult(callback));
        }
    }
}
