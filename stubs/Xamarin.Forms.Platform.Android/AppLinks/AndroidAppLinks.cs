// Stands in for Xamarin.Forms.Platform.Android.AppLinks.AndroidAppLinks of the Android platform of
// Xamarin.Forms (Xamarin.Forms.Platform.Android). On a phone it indexes app links with the
// system; here Init makes one, LoadApplication makes it the IAppLinks behind Application.AppLinks, and it keeps the links
// registered with it in Links.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;

namespace Xamarin.Forms.Platform.Android.AppLinks
{
    public sealed class AndroidAppLinks : IAppLinks
    {
        private readonly List<IAppLinkEntry> _links = new List<IAppLinkEntry>();

        /// <summary>The links of the app, once Init has run; LoadApplication hands them to the application.</summary>
        internal static AndroidAppLinks Current { get; private set; }

        public static void Init(Activity activity)
        {
            Current = Current ?? new AndroidAppLinks();
        }

        internal static void GiveTo(Application application)
        {
            if (Current != null)
            {
                application.SetAppIndexingProvider(new IndexingProvider(Current));
            }
        }

        public IReadOnlyList<IAppLinkEntry> Links
        {
            get { lock (_links) return _links.ToList(); }
        }

        public void RegisterLink(IAppLinkEntry appLink)
        {
            lock (_links)
            {
                _links.RemoveAll(l => l.AppLinkUri == appLink.AppLinkUri);
                _links.Add(appLink);
            }
        }

        public void DeregisterLink(IAppLinkEntry appLink)
        {
            DeregisterLink(appLink.AppLinkUri);
        }

        public void DeregisterLink(Uri appLinkUri)
        {
            lock (_links) _links.RemoveAll(l => l.AppLinkUri == appLinkUri);
        }

        private sealed class IndexingProvider : IAppIndexingProvider
        {
            public IndexingProvider(IAppLinks appLinks)
            {
                AppLinks = appLinks;
            }

            public IAppLinks AppLinks { get; }
        }
    }
}
