// Stands in for the fingerprint plugin (Plugin.Fingerprint: CrossFingerprint, IFingerprint and
// its request, result and availability types). The headless host has no biometric reader, so none
// is available (NoSensor) until the host or a test fits one with CrossFingerprint.SetReader; the
// reader then decides each authentication. Every authentication asked for is recorded in Requests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint.Abstractions
{
    public enum FingerprintAvailability
    {
        Available,
        NoSensor,
        NoApi,
        NoImplementation,
        NoFingerprint
    }

    public enum AuthenticationType
    {
        None,
        Fingerprint,
        Face
    }

    public enum FingerprintAuthenticationResultStatus
    {
        Succeeded,
        Failed,
        Canceled,
        NotAvailable
    }

    public class AuthenticationRequestConfiguration
    {
        public AuthenticationRequestConfiguration(string title, string reason)
        {
            Title = title;
            Reason = reason;
        }

        public string Title { get; }

        public string Reason { get; }
    }

    public class FingerprintAuthenticationResult
    {
        public bool Authenticated => Status == FingerprintAuthenticationResultStatus.Succeeded;

        public FingerprintAuthenticationResultStatus Status { get; set; }

        public string ErrorMessage { get; set; }
    }

    public interface IFingerprint
    {
        Task<FingerprintAvailability> GetAvailabilityAsync(bool allowAlternativeAuthentication = false);

        Task<AuthenticationType> GetAuthenticationTypeAsync();

        Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig);
    }
}

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        private static readonly object Gate = new object();
        private static readonly List<AuthenticationRequestConfiguration> RequestList = new List<AuthenticationRequestConfiguration>();
        private static readonly IFingerprint Instance = new HeadlessFingerprint();
        private static AuthenticationType _readerType = AuthenticationType.None;
        private static Func<AuthenticationRequestConfiguration, FingerprintAuthenticationResultStatus> _reader;

        public static IFingerprint Current => Instance;

        /// <summary>Every authentication the app asked for, oldest first.</summary>
        public static IReadOnlyList<AuthenticationRequestConfiguration> Requests
        {
            get { lock (Gate) return RequestList.ToList(); }
        }

        /// <summary>
        /// Fits a reader of the given kind; read decides each authentication (the user's finger or
        /// face matched, failed, or the user cancelled).
        /// </summary>
        public static void SetReader(AuthenticationType type, Func<AuthenticationRequestConfiguration, FingerprintAuthenticationResultStatus> read)
        {
            if (type == AuthenticationType.None)
            {
                throw new ArgumentException("A reader reads a fingerprint or a face.", nameof(type));
            }

            lock (Gate)
            {
                _readerType = type;
                _reader = read ?? throw new ArgumentNullException(nameof(read));
            }
        }

        /// <summary>Takes the reader away again and forgets the requests.</summary>
        public static void RemoveReader()
        {
            lock (Gate)
            {
                _readerType = AuthenticationType.None;
                _reader = null;
                RequestList.Clear();
            }
        }

        private sealed class HeadlessFingerprint : IFingerprint
        {
            /// <summary>
            /// allowAlternativeAuthentication is ignored here, and availability depends only on
            /// whether a reader is fitted, unlike the plugin, which with it set can also count the
            /// device's PIN, pattern or password.
            /// </summary>
            public Task<FingerprintAvailability> GetAvailabilityAsync(bool allowAlternativeAuthentication = false)
            {
                lock (Gate)
                {
                    return Task.FromResult(_reader == null ? FingerprintAvailability.NoSensor : FingerprintAvailability.Available);
                }
            }

            public Task<AuthenticationType> GetAuthenticationTypeAsync()
            {
                lock (Gate)
                {
                    return Task.FromResult(_readerType);
                }
            }

            public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig)
            {
                if (authRequestConfig == null)
                {
                    throw new ArgumentNullException(nameof(authRequestConfig));
                }

                Func<AuthenticationRequestConfiguration, FingerprintAuthenticationResultStatus> reader;
                lock (Gate)
                {
                    // The request is recorded before the reader is checked, so requests made with
                    // no reader fitted are listed too.
                    RequestList.Add(authRequestConfig);
                    reader = _reader;
                }

                if (reader == null)
                {
                    return Task.FromResult(new FingerprintAuthenticationResult
                    {
                        Status = FingerprintAuthenticationResultStatus.NotAvailable,
                        ErrorMessage = "No biometric reader."
                    });
                }

                // No prompt with the title and reason is shown, unlike the plugin's system dialog;
                // the reader runs at once on the calling thread, so an exception from it is thrown
                // by AuthenticateAsync itself rather than carried in the task.
                return Task.FromResult(new FingerprintAuthenticationResult { Status = reader(authRequestConfig) });
            }
        }
    }
}
