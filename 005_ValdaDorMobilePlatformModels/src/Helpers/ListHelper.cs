using System.Collections.Generic;

namespace ValdaDor.Mobile.Platform.Models.Helpers
{
    public static class ListHelper
    {
        /// <summary>
        /// Moves the item at index to position 0; the items before it shift back one place and
        /// keep their order.
        /// </summary>
        public static void MoveItemAtIndexToFront<T>(this List<T> list, int index)
        {
            var item = list[index];
            list.RemoveAt(index);
            list.Insert(0, item);
        }
    }
}
