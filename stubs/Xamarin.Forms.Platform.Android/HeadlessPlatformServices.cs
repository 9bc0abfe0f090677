// Stands in for the platform services that the Android platform of Xamarin.Forms
// (Xamarin.Forms.Platform.Android) gives Xamarin.Forms, for a host with no screen. As on a phone,
// the main thread is the main looper's (Android.OS.Looper.MainLooper): BeginInvokeOnMainThread,
// timer callbacks and animation frames are queued on it, and IsInvokeRequired is true off it.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    internal sealed class HeadlessPlatformServices : IPlatformServices
    {
        private static readonly HttpClient Http = new HttpClient();

        private static readonly Handler MainHandler = new Handler(Looper.MainLooper);

        public bool IsInvokeRequired => !Looper.MainLooper.IsCurrentThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// RequestedTheme is always Light in this stub, whereas Xamarin.Forms on Android gives Dark
        /// when the device's configuration is in night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action)
        {
            MainHandler.Post(action);
        }

        public Ticker CreateTicker()
        {
            return new HeadlessTicker();
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input ?? string.Empty));
                var text = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                {
                    text.Append(b.ToString("x2"));
                }

                return text.ToString();
            }
        }

        /// <summary>Android's text sizes in scaled pixels.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            // Every name gives Color.Default in this stub, whereas Xamarin.Forms on Android looks
            // the name up among Android's system colors.
            return Color.Default;
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await Http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                return null;
            }

            return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new FolderStorage();
        }

        /// <summary>No browser here: the uri is recorded in PageDialogs.OpenedUris.</summary>
        public void OpenUriAction(Uri uri)
        {
            PageDialogs.RecordOpenedUri(uri);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            void tick()
            {
                if (callback())
                {
                    MainHandler.PostDelayed(tick, (long)interval.TotalMilliseconds);
                }
            }

            MainHandler.PostDelayed(tick, (long)interval.TotalMilliseconds);
        }

        /// <summary>The host owns the process, so a quit request has nothing to close.</summary>
        public void QuitApplication()
        {
        }

        /// <summary>Nothing is drawn, so native views take no room.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Every view measures as zero in this stub, whereas Xamarin.Forms on Android measures
            // the view's native renderer against the constraints.
            return new SizeRequest(Size.Zero);
        }
    }

    /// <summary>Drives Xamarin.Forms animations on the main thread at about 60 frames a second.</summary>
    internal sealed class HeadlessTicker : Ticker
    {
        private Timer _timer;

        protected override void EnableTimer()
        {
            _timer?.Dispose();
            // Frames come from a 16 ms thread-pool timer that posts SendSignals to the main
            // looper, not from Android's animation frame callbacks, so the rate is not tied to any
            // display.
            _timer = new Timer(_ => new Handler(Looper.MainLooper).Post(() => SendSignals()), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    /// <summary>A phone-sized screen in portrait, at Android's medium-high density.</summary>
    internal sealed class HeadlessDeviceInfo : DeviceInfo
    {
        public HeadlessDeviceInfo()
        {
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        /// <summary>
        /// The screen is fixed in this stub, whereas Xamarin.Forms on Android reads it from the
        /// display; at a 2.75 scale it gives 1080 / 2.75 ≈ 392.7 by 2340 / 2.75 ≈ 850.9 scaled
        /// units.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 2340);

        public override Size ScaledScreenSize => new Size(PixelScreenSize.Width / ScalingFactor, PixelScreenSize.Height / ScalingFactor);

        public override double ScalingFactor => 2.75;
    }

    internal sealed class HeadlessSystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary();
        }
    }

    /// <summary>Application storage kept in a folder under the user's local application data.</summary>
    internal sealed class FolderStorage : IIsolatedStorageFile
    {
        private readonly string _root = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "forms-isolated-storage");

        private string Full(string path)
        {
            return Path.Combine(_root, path ?? string.Empty);
        }

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path)
        {
            return Task.FromResult(Directory.Exists(Full(path)));
        }

        public Task<bool> GetFileExistsAsync(string path)
        {
            return Task.FromResult(File.Exists(Full(path)));
        }

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
        {
            return Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
        {
            return OpenFileAsync(path, mode, access, FileShare.Read);
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            var full = Full(path);
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            return Task.FromResult<Stream>(new FileStream(full, mode, access, share));
        }
    }
}
