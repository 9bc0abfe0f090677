/*
 * Turns a cache expiry choice into an absolute UTC point in time, measured from the moment of the
 * call. Because the result is computed afresh on each call, calling it twice gives two different
 * results.
 */
using System;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Cache
{
    public static class CacheStoreExpiryExtensions
    {
        /// <summary>
        /// Gets the expiry point in time for the given expiry time type
        /// </summary>
        /// <param name="timeType">The expiry time type</param>
        /// <param name="defaultMinutes">The number of minutes to use as default</param>
        /// <returns>A DateTimeOffset</returns>
        public static DateTimeOffset GetTimeValue(this CacheStoreExpiryTimeType timeType, int defaultMinutes)
        {
            // Month steps use AddMonths, which clamps to the last valid day of the target month.
            // For example, January 31 plus OneMonth lands on February 28, or on February 29 in a
            // leap year. Permanent is not unbounded: it is five years from now. Any value not
            // listed, such as an integer cast to the enum, falls back to defaultMinutes, exactly
            // as Default does. A negative defaultMinutes gives a time already in the past.
            return timeType switch
            {
                CacheStoreExpiryTimeType.Default => DateTimeOffset.UtcNow.AddMinutes(defaultMinutes),
                CacheStoreExpiryTimeType.FiveMinutes => DateTimeOffset.UtcNow.AddMinutes(5),
                CacheStoreExpiryTimeType.TenMinutes => DateTimeOffset.UtcNow.AddMinutes(10),
                CacheStoreExpiryTimeType.ThirtyMinutes => DateTimeOffset.UtcNow.AddMinutes(30),
                CacheStoreExpiryTimeType.OneHour => DateTimeOffset.UtcNow.AddHours(1),
                CacheStoreExpiryTimeType.TwoHour => DateTimeOffset.UtcNow.AddHours(2),
                CacheStoreExpiryTimeType.TwelveHours => DateTimeOffset.UtcNow.AddHours(12),
                CacheStoreExpiryTimeType.OneDay => DateTimeOffset.UtcNow.AddDays(1),
                CacheStoreExpiryTimeType.ThreeDays => DateTimeOffset.UtcNow.AddDays(3),
                CacheStoreExpiryTimeType.OneWeek => DateTimeOffset.UtcNow.AddDays(7),
                CacheStoreExpiryTimeType.TwoWeeks => DateTimeOffset.UtcNow.AddDays(14),
                CacheStoreExpiryTimeType.OneMonth => DateTimeOffset.UtcNow.AddMonths(1),
                CacheStoreExpiryTimeType.TwoMonths => DateTimeOffset.UtcNow.AddMonths(2),
                CacheStoreExpiryTimeType.SixMonths => DateTimeOffset.UtcNow.AddMonths(6),
                CacheStoreExpiryTimeType.Permanent => DateTimeOffset.UtcNow.AddYears(5),
                _ => DateTimeOffset.UtcNow.AddMinutes(defaultMinutes),
            };
        }
    }
}
