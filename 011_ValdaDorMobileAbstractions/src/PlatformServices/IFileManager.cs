/*
 * Contract for device file work; SaveFileToDevice has two overloads, one for a byte array and one
 * for a stream, and both return a string.
 */
using System.IO;
using System.Threading.Tasks;

namespace ValdaDor.Mobile.Abstractions.PlatformServices
{
    /// <summary>
    /// Device file storage: save, read, open, check and delete files.
    /// </summary>
    public interface IFileManager
    {
        bool OpenFile(string pathToFile);
        void DeleteFile(string pathToFile);
        void DeleteWebCache();
        bool CheckIfFileExists(string fullPath);
        Task<string> SaveFileToDevice(byte[] fileData, string fileName, string fileExtension);
        Task<string> SaveFileToDevice(Stream dataStream, string fileName, string fileExtension);
        /// <summary>
        /// Returns an open FileStream, so the caller has to dispose it.
        /// </summary>
        FileStream ReadFileFromPath(string filePath);
        byte[] ReadStreamFully(Stream input);
    }
}
