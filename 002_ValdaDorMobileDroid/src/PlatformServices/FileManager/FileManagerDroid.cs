using System.IO;
using Xamarin.Essentials;

namespace ValdaDor.Mobile.Droid.PlatformServices.FileManager
{
    /// <summary>
    /// Android file handling: files are opened by the app the user picks for them, and the web
    /// view's cache lives in the app's data folder.
    /// </summary>
    public class FileManagerDroid : ValdaDor.Mobile.Platform.Services.FileManager.FileManager
    {
        /// <summary>
        /// Hands the file to the app that views it; false when the file is not on the device.
        /// </summary>
        public override bool OpenFile(string pathToFile)
        {
            if (!CheckIfFileExists(pathToFile))
                return false;

            Launcher.OpenAsync(new OpenFileRequest { File = new ReadOnlyFile(pathToFile) }).Wait();
            return true;
        }

        public override void DeleteWebCache()
        {
            DeleteDirectory(Path.Combine(FileSystem.AppDataDirectory, "app_webview"));
        }

        /// <summary>
        /// Pictures are stored upright by the camera of this device, so the stream is handed back as it is.
        /// </summary>
        public override Stream ChangeOrientation(Stream stream)
        {
            return stream;
        }
    }
}
