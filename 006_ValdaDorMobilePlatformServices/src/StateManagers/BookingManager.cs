/*
 * Keeps one lazily built BookingStateManager for the process: Current builds it on first read, and
 * ClearBooking installs a fresh Lazy so the next read builds a new one.
 */
using System;

namespace ValdaDor.Mobile.Platform.Services.StateManagers
{
    public class BookingManager
    {
        private static Lazy<BookingStateManager> createLazyValue()
        {
            // Concurrent first reads run init only once and share its result.
            return new Lazy<BookingStateManager>(init, System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
        }

        static Lazy<BookingStateManager> _implementation = createLazyValue();
        private static BookingStateManager init()
        {
            return new BookingStateManager();
        }

        public static BookingStateManager Current
        {
            get
            {
                var ret = _implementation.Value;
                return ret;
            }
        }

        /// <summary>
        /// Reading this never creates the instance.
        /// </summary>
        public static bool HasLiveBooking => _implementation.IsValueCreated;
        public static void ClearBooking()
        {
            _implementation = createLazyValue();
        }
    }
}
