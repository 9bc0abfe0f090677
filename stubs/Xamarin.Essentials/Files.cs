// Stands in for Xamarin.Essentials FileResult, ReadOnlyFile, FilePicker and MediaPicker. The
// headless host has no picker screens and no gallery: a pick hands back the next file that the
// host or a test queued (QueueFile / QueuePhoto), and none queued is a user who closed the picker
// (null). The host's camera counts as present (IsCaptureSupported).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class FileBase
    {
        public FileBase(string fullPath)
        {
            FullPath = fullPath ?? throw new ArgumentNullException(nameof(fullPath));
            FileName = Path.GetFileName(fullPath);
        }

        public string FullPath { get; }

        public string FileName { get; }

        public Task<Stream> OpenReadAsync()
        {
            return Task.FromResult<Stream>(File.OpenRead(FullPath));
        }
    }

    public class ReadOnlyFile : FileBase
    {
        public ReadOnlyFile(string fullPath)
            : base(fullPath)
        {
        }
    }

    public class FileResult : FileBase
    {
        public FileResult(string fullPath)
            : base(fullPath)
        {
        }
    }

    public class PickOptions
    {
        public string PickerTitle { get; set; }
    }

    public class MediaPickerOptions
    {
        public string Title { get; set; }
    }

    public static class FilePicker
    {
        private static readonly ConcurrentQueue<string> Queued = new ConcurrentQueue<string>();

        /// <summary>Queues a file for the next pick to hand back.</summary>
        public static void QueueFile(string fullPath)
        {
            Queued.Enqueue(Path.GetFullPath(fullPath));
        }

        public static Task<FileResult> PickAsync(PickOptions options = null)
        {
            return Task.FromResult(Queued.TryDequeue(out var path) ? new FileResult(path) : null);
        }
    }

    public static class MediaPicker
    {
        private static readonly ConcurrentQueue<string> Queued = new ConcurrentQueue<string>();

        public static bool IsCaptureSupported => true;

        /// <summary>Queues a photo for the next pick to hand back.</summary>
        public static void QueuePhoto(string fullPath)
        {
            Queued.Enqueue(Path.GetFullPath(fullPath));
        }

        public static Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null)
        {
            return Task.FromResult(Queued.TryDequeue(out var path) ? new FileResult(path) : null);
        }
    }
}
