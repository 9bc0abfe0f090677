using System;
using System.Collections.ObjectModel;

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
    }
}
