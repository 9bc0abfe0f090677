using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace ValdaDor.Mobile.Extensions.Extensions
{
    /// <summary>
    /// List-style helpers for bound collections.
    /// </summary>
    public static class CollectionExtensions
    {
        /// <summary>
        /// Removes every item that matches, one at a time so bound views see each removal, and
        /// returns how many were removed.
        /// </summary>
        public static int RemoveAll<T>(this ObservableCollection<T> collection, Func<T, bool> match)
        {
            var removed = 0;
            for (var i = collection.Count - 1; i >= 0; i--)
            {
                if (!match(collection[i]))
                    continue;

                collection.RemoveAt(i);
                removed++;
            }

            return removed;
        }

        /// <summary>
        /// True when the collection holds the key, as a query string parsed into it does for each
        /// of its names; the collection's own key comparison applies.
        /// </summary>
        public static bool ContainsKey(this NameValueCollection collection, string key)
        {
            return collection.Get(key) != null || collection.AllKeys.Contains(key);
        }
    }
}
