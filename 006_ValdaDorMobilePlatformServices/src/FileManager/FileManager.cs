using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Platform.Models.Exceptions;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using Xamarin.Forms;
namespace ValdaDor.Mobile.Platform.Services.FileManager
{
    /// <summary>
    /// Base for platform file handling; storage lookups and saves use the personal documents
    /// folder, while opening, web cache clearing and orientation are left to each platform.
    /// </summary>
    public abstract class FileManager : IFileManager
    {
        /// <summary>
        /// This function is responsible for opening any file chosen from file system.
        /// </summary>
        /// <param name="pathToFile">The path of file to open</param>
        /// <returns></returns>
        public abstract bool OpenFile(string pathToFile);

        /// <summary>
        /// This function is respnosible for deleting any file within the filesystem.
        /// </summary>
        /// <param name="pathToFile">The path of file to delete</param>
        public void DeleteFile(string pathToFile)
        {
            if (File.Exists(pathToFile))
                File.Delete(pathToFile);
        }

        public void DeleteDirectory(string pathToFile)
        {
            if (!Directory.Exists(pathToFile))
                return;

            Directory.Delete(pathToFile, true);
        }
        
        /// <summary>
        /// Gets the path to the file storage and deletes all files within.
        /// </summary>
        public void DeleteAllFilesInDirectory()
        {
            string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            if (Directory.Exists(path))
                Directory.EnumerateFiles(path)
                .ToList()
                .ForEach(File.Delete);
        }

        /// <summary>
        /// Deletes the web cache directory for the current application.
        /// 
        /// This function is intended to remove any cached files and data stored by the web browser associated with the application.It can
        /// be used to reset the web cache and clear any potentially outdated or corrupted data.
        /// </summary>
        public abstract void DeleteWebCache();
        /// <summary>
        /// Determines if file already existing within the file system.
        /// </summary>
        /// <param name="fullPath">full path of the file</param>
        /// <returns></returns>
        public bool CheckIfFileExists(string fullPath)
        {
            return File.Exists(fullPath);
        }

        /// <summary>
        /// Matches by substring on the full path, so the identifier may appear anywhere in the
        /// name; the first match in enumeration order wins.
        /// </summary>
        public bool CheckIfFileExists(Guid fileGuid)
        {
            // An empty identifier would match any name containing the all-zero form, so it is
            // rejected outright.
            if (fileGuid == Guid.Empty)
                return false;

            string[] filesPaths = Directory.GetFiles(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments));
            // The null-coalesce turns "no match" from FirstOrDefault into an empty string so one
            // emptiness check covers both cases.
            string filePath = (filesPaths.Length == 0 ? "" : filesPaths.FirstOrDefault(x => x.Contains(fileGuid.ToString()))) ?? "";

            if (string.IsNullOrEmpty(filePath))
                return false;

            return CheckIfFileExists(filePath);
        }

        /// <summary>
        /// Same lookup as the identifier overload of CheckIfFileExists; returns an empty string,
        /// never null, when nothing is found.
        /// </summary>
        public string GetFilePathIfExists(Guid fileGuid)
        {
            if (fileGuid == Guid.Empty)
                return "";

            string[] filesPaths = Directory.GetFiles(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments));
            string filePath = (filesPaths.Length == 0 ? "" : filesPaths.FirstOrDefault(x => x.Contains(fileGuid.ToString()))) ?? "";

            if (string.IsNullOrEmpty(filePath))
                return "";

            if (CheckIfFileExists(filePath))
                return filePath;

            return "";
        }

        /// <summary>
        /// Saves a file from a byte array onto the users device with the specified file name and extension.
        /// </summary>
        /// <param name="fileData">The byte array containing the file data.</param>
        /// <param name="fileName">The name to use when saving the file.</param>
        /// <param name="fileExtension">The file extension to use when saving the file.</param>
        /// <returns>The file path as a string if the file was saved successfully.</returns>
        public async Task<string> SaveFileToDevice(byte[] fileData, string fileName, string fileExtension)
        {
            if (fileData == null || fileData.Length < 1)
                throw new SaveFileException(LocalizationHelper.Localize(LocalizationKey.UnableToSaveFile));

            if (fileName == null)
                throw new SaveFileException(LocalizationHelper.Localize(LocalizationKey.UnableToSaveFile));

            // Construct the file path by combining the file name, extension, and directory path
            string directory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            // The extension is appended after a dot as given, so passing ".pdf" yields
            // "name..pdf"; the stream overload handles a leading dot.
            string finalFileName = $"{fileName}.{fileExtension}";
            string filePathExternal = Path.Combine(directory, finalFileName);

            // Path to file
            if (File.Exists(filePathExternal))
                DeleteFile(filePathExternal);

            // Check that the directory exists
            if (!Directory.Exists(directory))
                throw new SaveFileException(LocalizationHelper.Localize(LocalizationKey.UnableToSaveFile));

            // 127 is max file name size on android, based on android attachment file types for dynamic content this is bigger than 127
            if (Device.RuntimePlatform == Device.Android)
                if (filePathExternal.Length > 127)
                    throw new SaveFileException(LocalizationHelper.Localize(LocalizationKey.UnableToSaveFile));

            // The limit applies to the whole combined path, not just the file name.
            if (Device.RuntimePlatform == Device.iOS)
                if (filePathExternal.Length > 255)
                    throw new SaveFileException(LocalizationHelper.Localize(LocalizationKey.UnableToSaveFile));

            // Any existing file at this path has already been deleted above, so a failed write
            // leaves no file rather than the old one.
            try
            {
                await Task.Run(() => File.WriteAllBytes(filePathExternal, fileData));
                return filePathExternal;
            }
            catch (Exception e)
            {
                // Write failures surface as SaveFileException with the original error kept as the
                // inner exception.
                throw new SaveFileException(LocalizationHelper.Localize(LocalizationKey.UnableToSaveFile), e);
            }
        }

        public async Task<string> SaveFileToDevice(Stream dataStream, string fileName, string fileExtension)
        {
            // Length throws for streams that cannot seek, and that exception is not a
            // SaveFileException.
            if (dataStream == null || dataStream.Length < 1)
                throw new SaveFileException(LocalizationHelper.Localize(LocalizationKey.UnableToSaveFile));

            if (fileName == null)
                throw new SaveFileException(LocalizationHelper.Localize(LocalizationKey.UnableToSaveFile));

            // Construct the file path by combining the file name, extension, and directory path
            string directory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            // Accepts the extension with or without a leading dot, e.g. "pdf" or ".pdf" both give
            // "name.pdf".
            string finalFileName = fileExtension.StartsWith(".") ? $"{fileName}{fileExtension}" : $"{fileName}.{fileExtension}";
            string filePathExternal = Path.Combine(directory, finalFileName);

            // Path to file
            if (File.Exists(filePathExternal))
                DeleteFile(filePathExternal);

            // Check that the directory exists
            if (!Directory.Exists(directory))
                throw new SaveFileException(LocalizationHelper.Localize(LocalizationKey.UnableToSaveFile));

            // 127 is max file name size on android, based on android attachment file types for dynamic content this is bigger than 127
            if (Device.RuntimePlatform == Device.Android)
                if (filePathExternal.Length > 127)
                    throw new SaveFileException(LocalizationHelper.Localize(LocalizationKey.UnableToSaveFile));

            if (Device.RuntimePlatform == Device.iOS)
                if (filePathExternal.Length > 255)
                    throw new SaveFileException(LocalizationHelper.Localize(LocalizationKey.UnableToSaveFile));

            try
            {
                using (var fileStream = File.Create(filePathExternal))
                {
                    // Rewinds so data already read by the caller is still copied in full; this
                    // requires a seekable stream.
                    dataStream.Seek(0, SeekOrigin.Begin);
                    await dataStream.CopyToAsync(fileStream);
                }

                // Returns an empty string rather than throwing if the file is missing after the
                // copy.
                bool exists = File.Exists(filePathExternal);
                return exists ? filePathExternal : "";
            }
            catch (Exception e)
            {
                throw new SaveFileException(LocalizationHelper.Localize(LocalizationKey.UnableToSaveFile), e);
            }
        }

        /// <summary>
        /// The caller owns the returned stream and must dispose it.
        /// </summary>
        public FileStream ReadFileFromPath(string filePath)
        {
            if (!File.Exists(filePath))
                throw new FileNotFoundException("File could not be found on device", filePath);

            return File.OpenRead(filePath);
        }

        /// <summary>
        /// Changes orientation of the stream
        /// </summary>
        /// <param name="stream">stream to change orientation for</param>
        /// <returns></returns>
        public abstract Stream ChangeOrientation(Stream stream);

        /// <summary>
        /// Reads from the current position to the end in 16 KB chunks; the input stream is not
        /// rewound or disposed.
        /// </summary>
        public byte[] ReadStreamFully(Stream input)
        {
            try
            {
                byte[] buffer = new byte[16 * 1024];
                using (MemoryStream ms = new MemoryStream())
                {
                    int read;

                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        ms.Write(buffer, 0, read);
                    }

                    return ms.ToArray();
                }
            }
            catch (Exception e)
            {
                LoggingManager.Current.SendError(e);
                // Returns null on a read failure after logging, so callers must check for null.
                return null;
            }

        }
    }
}
