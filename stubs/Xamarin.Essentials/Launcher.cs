// Stands in for Xamarin.Essentials Launcher, PhoneDialer and Clipboard. No other app runs on the
// headless host: what the app hands to one (a uri, a file, a number to dial) is recorded for the
// host or a test to read, and any absolute uri counts as openable.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class OpenFileRequest
    {
        public ReadOnlyFile File { get; set; }
    }

    public static class Launcher
    {
        private static readonly List<string> OpenedList = new List<string>();

        /// <summary>Every uri (as text) and file path opened, oldest first.</summary>
        public static IReadOnlyList<string> Opened
        {
            get { lock (OpenedList) return OpenedList.ToList(); }
        }

        public static Task<bool> CanOpenAsync(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException(nameof(uri));
            }

            return Task.FromResult(uri.IsAbsoluteUri);
        }

        public static Task OpenAsync(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException(nameof(uri));
            }

            Record(uri.OriginalString);
            return Task.CompletedTask;
        }

        public static Task OpenAsync(OpenFileRequest request)
        {
            if (request?.File == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            Record(request.File.FullPath);
            return Task.CompletedTask;
        }

        public static async Task<bool> TryOpenAsync(Uri uri)
        {
            if (!await CanOpenAsync(uri).ConfigureAwait(false))
            {
                return false;
            }

            await OpenAsync(uri).ConfigureAwait(false);
            return true;
        }

        private static void Record(string what)
        {
            lock (OpenedList) OpenedList.Add(what);
        }
    }

    public static class PhoneDialer
    {
        private static readonly List<string> DialedList = new List<string>();

        /// <summary>Every number handed to the dialer, oldest first.</summary>
        public static IReadOnlyList<string> Dialed
        {
            get { lock (DialedList) return DialedList.ToList(); }
        }

        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
            {
                throw new ArgumentNullException(nameof(number));
            }

            lock (DialedList) DialedList.Add(number);
        }
    }

    public static class Clipboard
    {
        private static string _text;

        /// <summary>What the clipboard holds now.</summary>
        public static string Text => _text;

        public static Task SetTextAsync(string text)
        {
            _text = text;
            return Task.CompletedTask;
        }
    }
}
