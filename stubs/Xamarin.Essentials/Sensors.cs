// Stands in for Xamarin.Essentials Geolocation and Connectivity. The headless host has no GPS:
// a location is known only once the host or a test sets Geolocation.CurrentLocation. Its network
// counts as full internet access (the app's web server runs beside it) until the host or a test
// calls Connectivity.SetNetworkAccess, which raises ConnectivityChanged as a phone would.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            Timestamp = DateTimeOffset.UtcNow;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public DateTimeOffset Timestamp { get; set; }
    }

    public static class Geolocation
    {
        /// <summary>Where the device is; null while it has no fix.</summary>
        public static Location CurrentLocation { get; set; }

        public static Task<Location> GetLastKnownLocationAsync()
        {
            return Task.FromResult(CurrentLocation);
        }

        public static Task<Location> GetLocationAsync()
        {
            return Task.FromResult(CurrentLocation);
        }
    }

    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access)
        {
            NetworkAccess = access;
        }

        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        private static NetworkAccess _access = NetworkAccess.Internet;

        public static NetworkAccess NetworkAccess => _access;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        /// <summary>Changes the device's network access and tells subscribers when it differs.</summary>
        public static void SetNetworkAccess(NetworkAccess access)
        {
            if (_access == access)
            {
                return;
            }

            _access = access;
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(access));
        }
    }
}
