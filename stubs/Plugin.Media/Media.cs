// Stands in for the media plugin (Plugin.Media: CrossMedia, IMedia, StoreCameraMediaOptions,
// PhotoSize, MediaFile). The headless host has no camera screen: taking a photo hands back the
// next picture that the host or a test queued with CrossMedia.QueuePhoto, saved under the name
// the options give, and none queued is a user who closed the camera (null). The picture is kept
// as it is: nothing is drawn here, so no resizing, compression or rotation is done.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Full,
        Large,
        Medium,
        Small
    }

    public class StoreCameraMediaOptions
    {
        public bool SaveToAlbum { get; set; }

        /// <summary>File name of the photo, without folder.</summary>
        public string Name { get; set; }

        public bool SaveMetaData { get; set; }

        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;

        public int CompressionQuality { get; set; } = 100;

        public bool RotateImage { get; set; }
    }

    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path ?? throw new ArgumentNullException(nameof(path));
        }

        public string Path { get; }

        /// <summary>The photo's bytes; it is stored upright already.</summary>
        public Stream GetStreamWithImageRotatedForExternalStorage()
        {
            return File.OpenRead(Path);
        }
    }

    public interface IMedia
    {
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        private static readonly Lazy<IMedia> Instance = new Lazy<IMedia>(() => new HeadlessCamera());
        private static readonly ConcurrentQueue<string> Queued = new ConcurrentQueue<string>();

        public static IMedia Current => Instance.Value;

        /// <summary>Queues a picture for the next photo taken to hand back.</summary>
        public static void QueuePhoto(string fullPath)
        {
            Queued.Enqueue(System.IO.Path.GetFullPath(fullPath));
        }

        private sealed class HeadlessCamera : IMedia
        {
            public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
            {
                if (options == null)
                {
                    throw new ArgumentNullException(nameof(options));
                }

                if (!Queued.TryDequeue(out var source))
                {
                    return Task.FromResult<MediaFile>(null);
                }

                var folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "camera-photos");
                Directory.CreateDirectory(folder);

                var name = string.IsNullOrWhiteSpace(options.Name)
                    ? "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss")
                    : options.Name;
                foreach (var bad in System.IO.Path.GetInvalidFileNameChars())
                {
                    name = name.Replace(bad, '_');
                }

                if (string.IsNullOrEmpty(System.IO.Path.GetExtension(name)))
                {
                    var extension = System.IO.Path.GetExtension(source);
                    name += string.IsNullOrEmpty(extension) ? ".jpg" : extension;
                }

                var target = System.IO.Path.Combine(folder, name);
                File.Copy(source, target, true);
                return Task.FromResult(new MediaFile(target));
            }
        }
    }
}
