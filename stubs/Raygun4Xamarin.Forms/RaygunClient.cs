// Stands in for the crash reporting client Raygun4Xamarin.Forms (RaygunClient, RaygunSettings,
// RaygunUserInfo, log level and breadcrumb kinds). Nothing leaves the machine: each report that
// would be sent is recorded, with the user, tags and custom data of that moment and the
// breadcrumbs so far, in RaygunClient.SentReports for the host or a test to read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Raygun4Xamarin.Forms
{
    public enum LogLevel
    {
        None,
        Error,
        Warning,
        Info,
        Debug,
        Verbose
    }

    public enum RaygunBreadcrumbType
    {
        Manual,
        Navigation,
        User
    }

    public enum RaygunBreadcrumbLevel
    {
        Debug,
        Info,
        Warning,
        Error
    }

    public class RaygunSettings
    {
        public RaygunSettings(string apiKey)
        {
            ApiKey = apiKey;
        }

        public string ApiKey { get; }

        public string ApplicationVersion { get; set; }

        public LogLevel LogLevel { get; set; } = LogLevel.Error;
    }

    public class RaygunUserInfo
    {
        public RaygunUserInfo(string identifier)
        {
            Identifier = identifier;
        }

        public string Identifier { get; }

        public string FirstName { get; set; }

        public string FullName { get; set; }

        public string Email { get; set; }

        public bool IsAnonymous { get; set; }
    }

    public sealed class RaygunBreadcrumb
    {
        public string Message { get; internal set; }

        public RaygunBreadcrumbType Type { get; internal set; }

        public RaygunBreadcrumbLevel Level { get; internal set; }

        public DateTimeOffset Timestamp { get; internal set; }
    }

    /// <summary>A report that would have been sent.</summary>
    public sealed class RaygunReport
    {
        public Exception Exception { get; internal set; }

        public string ApplicationVersion { get; internal set; }

        public RaygunUserInfo User { get; internal set; }

        public IReadOnlyList<string> Tags { get; internal set; }

        public IReadOnlyDictionary<string, object> CustomData { get; internal set; }

        public IReadOnlyList<RaygunBreadcrumb> Breadcrumbs { get; internal set; }
    }

    public sealed class RaygunClient
    {
        private static readonly object Gate = new object();
        private static readonly List<RaygunReport> Reports = new List<RaygunReport>();
        private static RaygunClient _current;
        private readonly List<RaygunBreadcrumb> _breadcrumbs = new List<RaygunBreadcrumb>();

        private RaygunClient(RaygunSettings settings)
        {
            Settings = settings;
        }

        public static RaygunClient Current
        {
            get { lock (Gate) return _current; }
        }

        /// <summary>Every report sent since start, oldest first.</summary>
        public static IReadOnlyList<RaygunReport> SentReports
        {
            get { lock (Gate) return Reports.ToList(); }
        }

        public RaygunSettings Settings { get; }

        public bool CrashReportingEnabled { get; private set; }

        public bool RealUserMonitoringEnabled { get; private set; }

        public bool NetworkPerformanceMonitoringEnabled { get; private set; }

        public RaygunUserInfo User { get; set; }

        public List<string> Tags { get; set; }

        public Dictionary<string, object> CustomData { get; set; }

        public static void Init(RaygunSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            lock (Gate)
            {
                _current = new RaygunClient(settings);
            }
        }

        public void EnableCrashReporting()
        {
            // This only sets a flag: unlike the real client, which reports unhandled exceptions on
            // its own once this is called, nothing here catches them, so only explicit Send calls
            // are recorded.
            CrashReportingEnabled = true;
        }

        public void EnableRealUserMonitoring()
        {
            RealUserMonitoringEnabled = true;
        }

        public void EnableNetworkPerformanceMonitoring()
        {
            NetworkPerformanceMonitoringEnabled = true;
        }

        /// <summary>Records the report; the client's tags and custom data are joined to the ones given.</summary>
        public void Send(Exception exception, List<string> tags = null, Dictionary<string, object> customData = null)
        {
            var allTags = (Tags ?? new List<string>()).Concat(tags ?? new List<string>()).ToList();
            var allData = new Dictionary<string, object>();
            foreach (var pair in (CustomData ?? new Dictionary<string, object>()).Concat(customData ?? new Dictionary<string, object>()))
            {
                allData[pair.Key] = pair.Value;
            }

            lock (Gate)
            {
                Reports.Add(new RaygunReport
                {
                    Exception = exception,
                    ApplicationVersion = Settings.ApplicationVersion,
                    User = User,
                    Tags = allTags,
                    CustomData = allData,
                    Breadcrumbs = _breadcrumbs.ToList()
                });
            }
        }

        public void RecordBreadcrumb(string message, RaygunBreadcrumbType type, RaygunBreadcrumbLevel level)
        {
            lock (Gate)
            {
                _breadcrumbs.Add(new RaygunBreadcrumb
                {
                    Message = message,
                    Type = type,
                    Level = level,
                    Timestamp = DateTimeOffset.UtcNow
                });
            }
        }

        public void ClearBreadcrumbs()
        {
            lock (Gate)
            {
                _breadcrumbs.Clear();
            }
        }
    }
}
