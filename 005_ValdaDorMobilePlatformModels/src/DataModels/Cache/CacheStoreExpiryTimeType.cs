namespace ValdaDor.Mobile.Platform.Models.DataModels.Cache
{
    /// <summary>
    /// The cache store expiry time options
    /// </summary>
    public enum CacheStoreExpiryTimeType
    {
        /// <summary>
        /// Default
        /// </summary>
        Default,
        
        /// <summary>
        /// 5 Minutes
        /// </summary>
        FiveMinutes,

        /// <summary>
        /// 10 Minutes
        /// </summary>
        TenMinutes,

        /// <summary>
        /// 30 Minutes
        /// </summary>
        ThirtyMinutes,

        /// <summary>
        /// 1 Hour
        /// </summary>
        OneHour,

        /// <summary>
        /// 2 Hour
        /// </summary>
        TwoHour,

        /// <summary>
        /// 12 Hours
        /// </summary>
        TwelveHours,

        /// <summary>
        /// 1 Days
        /// </summary>
        OneDay,

        /// <summary>
        /// 3 Days
        /// </summary>
        ThreeDays,

        /// <summary>
        /// 1 Week
        /// </summary>
        OneWeek,

        /// <summary>
        /// 2 Weeks
        /// </summary>
        TwoWeeks,

        /// <summary>
        /// 1 Month
        /// </summary>
        OneMonth,

        /// <summary>
        /// 2 Months
        /// </summary>
        TwoMonths,

        /// <summary>
        /// 6 Months
        /// </summary>
        SixMonths,
        /// <summary>
        /// Permanently store the data
        /// </summary>
        Permanent
    }
}
