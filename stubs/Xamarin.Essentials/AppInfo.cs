// Stands in for Xamarin.Essentials AppInfo, VersionTracking, DeviceInfo and MainThread. The host
// plays an installed Android package (versionName 1.0, versionCode 1 unless the host sets others
// with AppInfo.SetVersion) on an Android 14 phone. The main thread is the main looper's (as the
// platform's): work for it runs at once there and is queued on it from other threads. Opening the
// app's settings page is only counted.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        private static string _version = "1.0";
        private static string _build = "1";

        public static string VersionString => _version;

        public static string BuildString => _build;

        /// <summary>How many times the app asked to open its settings page.</summary>
        public static int SettingsUIShownCount { get; private set; }

        /// <summary>There is no settings page on the host: the request is counted for the host or a test to read.</summary>
        public static void ShowSettingsUI()
        {
            SettingsUIShownCount++;
        }

        /// <summary>Sets the version of the package the host plays.</summary>
        public static void SetVersion(string version, string build)
        {
            _version = version ?? throw new ArgumentNullException(nameof(version));
            _build = build ?? throw new ArgumentNullException(nameof(build));
        }
    }

    public static class VersionTracking
    {
        private const string VersionsKey = "VersionTracking.Versions";
        private const string BuildsKey = "VersionTracking.Builds";

        public static string CurrentVersion => AppInfo.VersionString;

        public static string CurrentBuild => AppInfo.BuildString;

        /// <summary>Adds the running version and build to the histories kept in Preferences.</summary>
        public static void Track()
        {
            Remember(VersionsKey, CurrentVersion);
            Remember(BuildsKey, CurrentBuild);
        }

        private static void Remember(string key, string value)
        {
            var history = (Preferences.Get(key, string.Empty) ?? string.Empty)
                .Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (!history.Contains(value))
            {
                history.Add(value);
                Preferences.Set(key, string.Join("|", history));
            }
        }
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        private readonly string _name;

        private DevicePlatform(string name)
        {
            _name = name;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public bool Equals(DevicePlatform other) => string.Equals(_name, other._name, StringComparison.Ordinal);

        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);

        public override int GetHashCode() => _name == null ? 0 : _name.GetHashCode();

        public override string ToString() => _name ?? string.Empty;

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public readonly struct DeviceIdiom : IEquatable<DeviceIdiom>
    {
        private readonly string _name;

        private DeviceIdiom(string name)
        {
            _name = name;
        }

        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");

        public bool Equals(DeviceIdiom other) => string.Equals(_name, other._name, StringComparison.Ordinal);

        public override bool Equals(object obj) => obj is DeviceIdiom other && Equals(other);

        public override int GetHashCode() => _name == null ? 0 : _name.GetHashCode();

        public override string ToString() => _name ?? string.Empty;

        public static bool operator ==(DeviceIdiom left, DeviceIdiom right) => left.Equals(right);

        public static bool operator !=(DeviceIdiom left, DeviceIdiom right) => !left.Equals(right);
    }

    public enum DeviceType
    {
        Unknown,
        Physical,
        Virtual
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;

        public static string VersionString => "14";

        /// <summary>The host machine's name, as the user-given name of the device.</summary>
        public static string Name => Environment.MachineName;

        public static DeviceIdiom Idiom => DeviceIdiom.Phone;

        public static DeviceType DeviceType => DeviceType.Virtual;
    }

    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
            {
                action();
            }
            else
            {
                new Handler(Looper.MainLooper).Post(action);
            }
        }
    }
}
