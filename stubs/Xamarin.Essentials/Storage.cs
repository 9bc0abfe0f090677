// Stands in for Xamarin.Essentials FileSystem, Preferences and SecureStorage. Values are kept in
// JSON files in the app's data folder: FileSystem.AppDataDirectory, which is the folder named by
// the environment variable VALDADOR_APPDATA, else a folder under the user's local application data.
// Secure storage is a plain file here (no key store exists on the host).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public static string AppDataDirectory
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("VALDADOR_APPDATA");
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "essentials-app-data");
                }

                Directory.CreateDirectory(folder);
                return folder;
            }
        }
    }

    public static class Preferences
    {
        private static readonly KeyValueFile Store = new KeyValueFile("preferences.json");

        public static string Get(string key, string defaultValue)
        {
            return Store.TryGet(key, out var value) ? value : defaultValue;
        }

        public static void Set(string key, string value)
        {
            if (value == null)
            {
                Store.Remove(key);
            }
            else
            {
                Store.Set(key, value);
            }
        }
    }

    public static class SecureStorage
    {
        private static readonly KeyValueFile Store = new KeyValueFile("secure-storage.json");

        public static Task<string> GetAsync(string key)
        {
            return Task.FromResult(Store.TryGet(key, out var value) ? value : null);
        }

        public static Task SetAsync(string key, string value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            Store.Set(key, value);
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            return key != null && Store.Remove(key);
        }
    }

    /// <summary>String values by key, read from and written through to one JSON file in AppDataDirectory.</summary>
    internal sealed class KeyValueFile
    {
        private readonly string _fileName;
        private readonly object _gate = new object();

        public KeyValueFile(string fileName)
        {
            _fileName = fileName;
        }

        private string FilePath => Path.Combine(FileSystem.AppDataDirectory, _fileName);

        public bool TryGet(string key, out string value)
        {
            lock (_gate)
            {
                return Load().TryGetValue(key, out value);
            }
        }

        public void Set(string key, string value)
        {
            lock (_gate)
            {
                var values = Load();
                values[key] = value;
                Save(values);
            }
        }

        public bool Remove(string key)
        {
            lock (_gate)
            {
                var values = Load();
                if (!values.Remove(key))
                {
                    return false;
                }

                Save(values);
                return true;
            }
        }

        // The file is read on every call, so a change to the data folder (a test pointing
        // VALDADOR_APPDATA elsewhere, or clearing it) is seen at once.
        private Dictionary<string, string> Load()
        {
            var path = FilePath;
            if (!File.Exists(path))
            {
                return new Dictionary<string, string>();
            }

            return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
                   ?? new Dictionary<string, string>();
        }

        private void Save(Dictionary<string, string> values)
        {
            var path = FilePath;
            var temporary = path + ".tmp";
            File.WriteAllText(temporary, JsonConvert.SerializeObject(values, Formatting.Indented));
            if (File.Exists(path))
            {
                File.Delete(path);
            }

            File.Move(temporary, path);
        }
    }
}
