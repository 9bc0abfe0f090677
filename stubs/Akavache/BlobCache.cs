// Stands in for the key-value cache Akavache (BlobCache, IBlobCache and its object calls).
// Three stores: InMemory, kept in memory only; LocalMachine and Secure, kept in memory and written
// through to a JSON file in <app data>/BlobCache/<ApplicationName>, where <app data> is the folder
// named by the environment variable VALDADOR_APPDATA, else the user's local application data. The
// Secure file is encrypted with the IEncryptionProvider registered in Splat's locator, when one is.
// Each value is kept with its type and expiry and is handed back until it expires or is
// invalidated; a missing or expired key raises KeyNotFoundException through the observable.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Splat;

namespace Akavache
{
    /// <summary>
    /// Here GetObject, InsertObject and InvalidateAllObjects are members of the interface, unlike
    /// Akavache, where they are extension methods built over an IBlobCache of byte-array Insert and
    /// Get calls.
    /// </summary>
    public interface IBlobCache
    {
        IObservable<T> GetObject<T>(string key);

        /// <summary>Stores value under key until absoluteExpiration (null: until invalidated).</summary>
        IObservable<Unit> InsertObject<T>(string key, T value, DateTimeOffset? absoluteExpiration = null);

        IObservable<Unit> Invalidate(string key);

        IObservable<Unit> InvalidateAll();

        /// <summary>Removes every value stored as type T.</summary>
        IObservable<Unit> InvalidateAllObjects<T>();

        /// <summary>Removes expired values.</summary>
        IObservable<Unit> Vacuum();

        /// <summary>Writes what the store holds to its file.</summary>
        IObservable<Unit> Flush();
    }

    public static class BlobCache
    {
        private static readonly object Gate = new object();
        private static string _applicationName = "Default";
        private static KeyValueBlobCache _inMemory;
        private static KeyValueBlobCache _localMachine;
        private static KeyValueBlobCache _secure;
        private static string _root;

        /// <summary>Names the folder the file stores live in; set it before first use.</summary>
        public static string ApplicationName
        {
            get { lock (Gate) return _applicationName; }
            set
            {
                lock (Gate)
                {
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        throw new ArgumentException("An application name is needed.", nameof(value));
                    }

                    if (value == _applicationName)
                    {
                        return;
                    }

                    _applicationName = value;
                    _localMachine = null;
                    _secure = null;
                }
            }
        }

        public static IBlobCache InMemory
        {
            get
            {
                lock (Gate)
                {
                    forgetOnNewFolder();
                    return _inMemory ?? (_inMemory = new KeyValueBlobCache(null, false));
                }
            }
        }

        public static IBlobCache LocalMachine
        {
            get
            {
                lock (Gate)
                {
                    forgetOnNewFolder();
                    return _localMachine ?? (_localMachine = new KeyValueBlobCache(StorePath("local.json"), false));
                }
            }
        }

        public static IBlobCache Secure
        {
            get
            {
                lock (Gate)
                {
                    forgetOnNewFolder();
                    return _secure ?? (_secure = new KeyValueBlobCache(StorePath("secure.json"), true));
                }
            }
        }

        public static void EnsureInitialized()
        {
            // This stub only creates the three store objects, and none of them reads its file
            // until first used, unlike Akavache, whose EnsureInitialized registers its services
            // with Splat's locator.
            var unused = new[] { InMemory, LocalMachine, Secure };
        }

        /// <summary>Writes the file stores and closes all stores; the next use opens them afresh (memory starts empty).</summary>
        public static Task Shutdown()
        {
            KeyValueBlobCache[] open;
            lock (Gate)
            {
                open = new[] { _inMemory, _localMachine, _secure };
                _inMemory = null;
                _localMachine = null;
                _secure = null;
            }

            foreach (var store in open.Where(s => s != null))
            {
                store.Save();
            }

            return Task.CompletedTask;
        }

        // A new app data folder is a new install: the stores opened for the old folder, the
        // in-memory one too, are let go.
        private static void forgetOnNewFolder()
        {
            var root = Environment.GetEnvironmentVariable("VALDADOR_APPDATA");
            if (root != _root)
            {
                _root = root;
                _inMemory = _localMachine = _secure = null;
            }
        }

        private static string StorePath(string fileName)
        {
            var root = Environment.GetEnvironmentVariable("VALDADOR_APPDATA");
            if (string.IsNullOrEmpty(root))
            {
                root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            }

            return Path.Combine(root, "BlobCache", _applicationName, fileName);
        }
    }

    internal sealed class KeyValueBlobCache : IBlobCache
    {
        private readonly object _gate = new object();
        private readonly string _filePath;
        private readonly bool _encrypted;
        private Dictionary<string, Entry> _entries;

        public KeyValueBlobCache(string filePath, bool encrypted)
        {
            _filePath = filePath;
            _encrypted = encrypted;
        }

        public IObservable<T> GetObject<T>(string key)
        {
            lock (_gate)
            {
                var entries = Entries();
                if (key == null || !entries.TryGetValue(key, out var entry))
                {
                    return Observable.Throw<T>(new KeyNotFoundException($"The given key '{key}' was not present in the cache."));
                }

                if (entry.ExpiresAt.HasValue && entry.ExpiresAt.Value <= DateTimeOffset.UtcNow)
                {
                    entries.Remove(key);
                    Save();
                    return Observable.Throw<T>(new KeyNotFoundException($"The given key '{key}' has expired."));
                }

                try
                {
                    return Observable.Return(JsonConvert.DeserializeObject<T>(entry.Json));
                }
                catch (Exception e)
                {
                    return Observable.Throw<T>(e);
                }
            }
        }

        public IObservable<Unit> InsertObject<T>(string key, T value, DateTimeOffset? absoluteExpiration = null)
        {
            if (key == null)
            {
                return Observable.Throw<Unit>(new ArgumentNullException(nameof(key)));
            }

            lock (_gate)
            {
                Entries()[key] = new Entry
                {
                    TypeName = typeof(T).FullName,
                    Json = JsonConvert.SerializeObject(value),
                    ExpiresAt = absoluteExpiration
                };
                Save();
            }

            return Observable.Return(Unit.Default);
        }

        public IObservable<Unit> Invalidate(string key)
        {
            lock (_gate)
            {
                if (key != null && Entries().Remove(key))
                {
                    Save();
                }
            }

            return Observable.Return(Unit.Default);
        }

        public IObservable<Unit> InvalidateAll()
        {
            lock (_gate)
            {
                Entries().Clear();
                Save();
            }

            return Observable.Return(Unit.Default);
        }

        public IObservable<Unit> InvalidateAllObjects<T>()
        {
            var typeName = typeof(T).FullName;
            return RemoveWhere(entry => entry.TypeName == typeName);
        }

        public IObservable<Unit> Vacuum()
        {
            var now = DateTimeOffset.UtcNow;
            return RemoveWhere(entry => entry.ExpiresAt.HasValue && entry.ExpiresAt.Value <= now);
        }

        public IObservable<Unit> Flush()
        {
            Save();
            return Observable.Return(Unit.Default);
        }

        private IObservable<Unit> RemoveWhere(Func<Entry, bool> remove)
        {
            lock (_gate)
            {
                var entries = Entries();
                var keys = entries.Where(pair => remove(pair.Value)).Select(pair => pair.Key).ToList();
                foreach (var key in keys)
                {
                    entries.Remove(key);
                }

                if (keys.Count > 0)
                {
                    Save();
                }
            }

            return Observable.Return(Unit.Default);
        }

        private Dictionary<string, Entry> Entries()
        {
            if (_entries == null)
            {
                _entries = Load();
            }

            return _entries;
        }

        private Dictionary<string, Entry> Load()
        {
            if (_filePath == null || !File.Exists(_filePath))
            {
                return new Dictionary<string, Entry>();
            }

            try
            {
                var bytes = File.ReadAllBytes(_filePath);
                var provider = Provider();
                if (provider != null)
                {
                    bytes = provider.DecryptBlock(bytes).Wait();
                }

                return JsonConvert.DeserializeObject<Dictionary<string, Entry>>(Encoding.UTF8.GetString(bytes))
                       ?? new Dictionary<string, Entry>();
            }
            catch (Exception)
            {
                // A file that cannot be read back (another password, a broken write) is a lost
                // cache: the store starts empty and the next write replaces the file.
                return new Dictionary<string, Entry>();
            }
        }

        internal void Save()
        {
            lock (_gate)
            {
                if (_filePath == null || _entries == null)
                {
                    return;
                }

                var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(_entries));
                var provider = Provider();
                if (provider != null)
                {
                    bytes = provider.EncryptBlock(bytes).Wait();
                }

                Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
                var temporary = _filePath + ".tmp";
                File.WriteAllBytes(temporary, bytes);
                if (File.Exists(_filePath))
                {
                    File.Delete(_filePath);
                }

                File.Move(temporary, _filePath);
            }
        }

        private IEncryptionProvider Provider()
        {
            return _encrypted ? Locator.Current.GetService(typeof(IEncryptionProvider)) as IEncryptionProvider : null;
        }

        private sealed class Entry
        {
            public string TypeName { get; set; }

            public string Json { get; set; }

            public DateTimeOffset? ExpiresAt { get; set; }
        }
    }
}
