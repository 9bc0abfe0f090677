// Stand-in for Prism (Prism.Forms), written from this app's calls: the key/value store behind
// navigation and dialog parameters, filled by collection initialisers or a query string.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Prism.Common
{
    public abstract class ParametersBase : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        protected ParametersBase()
        {
        }

        /// <summary>Reads "a=1&amp;b=two" (with or without a leading "?"); values stay strings.</summary>
        protected ParametersBase(string query)
        {
            if (string.IsNullOrWhiteSpace(query))
                return;
            foreach (var pair in query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                Add(Uri.UnescapeDataString(parts[0]), parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : null);
            }
        }

        /// <summary>The value under the key, or null when the key is absent.</summary>
        public object this[string key] => _entries.FirstOrDefault(e => e.Key == key).Value;

        public void Add(string key, object value)
        {
            _entries.Add(new KeyValuePair<string, object>(key, value));
        }

        public bool ContainsKey(string key)
        {
            return _entries.Any(e => e.Key == key);
        }

        /// <summary>
        /// Finds the key and hands back its value as T; a value of another type (a query string
        /// value, for instance) is converted when it can be. False when absent or not convertible.
        /// </summary>
        public bool TryGetValue<T>(string key, out T value)
        {
            value = default;
            foreach (var entry in _entries.Where(e => e.Key == key))
            {
                if (entry.Value is T typed)
                {
                    value = typed;
                    return true;
                }

                if (entry.Value == null)
                    return default(T) == null;

                var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                var converter = TypeDescriptor.GetConverter(target);
                // A number stored as one type is read as another (an int as a long).
                if (entry.Value is IConvertible && typeof(IConvertible).IsAssignableFrom(target) && !(entry.Value is string))
                {
                    try
                    {
                        value = (T)Convert.ChangeType(entry.Value, target, System.Globalization.CultureInfo.InvariantCulture);
                        return true;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
                if (!converter.CanConvertFrom(entry.Value.GetType()))
                    return false;
                try
                {
                    value = (T)converter.ConvertFrom(entry.Value);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }

            return false;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
