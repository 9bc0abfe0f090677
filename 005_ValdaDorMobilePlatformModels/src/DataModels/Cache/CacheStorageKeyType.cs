namespace ValdaDor.Mobile.Platform.Models.DataModels.Cache
{
    /// <summary>
    /// The keys under which cached data is stored
    /// </summary>
    public enum CacheStorageKeyType
    {
        /// <summary>
        /// Quick Slip List Key
        /// </summary>
        QuickSlipList,

        /// <summary>
        /// Itinerary Last Update Time
        /// </summary>
        ItineraryLastSync,

        /// <summary>
        /// Expense Category List
        /// </summary>
        ExpenseCategoryList,

        /// <summary>
        /// Expense List Summary Key
        /// </summary>
        ExpenseListSummary,

        /// <summary>
        /// Approval Lit Key
        /// </summary>
        ApprovalList,
        
        /// <summary>
        /// Trip Documents List Key
        /// </summary>
        TripDocumentsList,

        /// <summary>
        ///     The Company Settings for the Company in Local Store for Offline Use.
        /// </summary>
        LocalCompanySettings,

        /// <summary>
        ///     The Messages to Display on the Login Screen
        /// </summary>
        MessageList,

        /// <summary>
        ///     The Server Status
        /// </summary>
        ServerStatusConfig,

        /// <summary>
        ///     Web Book Now Config
        /// </summary>
        WebBookNowConfig,

        /// <summary>
        ///     Current Logged In User
        /// </summary>
        CurrentLoggedInUser,
    
        /// <summary>
        ///     Last Logged In User
        /// </summary>
        LastLoggedInUser,
        
        /// <summary>
        ///     Current Push Notification Details
        /// </summary>
        CurrentPushNotificationDetails,

        /// <summary>
        /// Master Country Code List key
        /// </summary>
        MasterCountryCodeList,

        /// <summary>
        /// Master Company Types List key
        /// </summary>
        MasterCompanyTypesList,

        /// <summary>
        /// Master Banks Types List key
        /// </summary>
        MasterBanksTypesList,

        /// <summary>
        /// Master Card Types List key
        /// </summary>
        MasterCardTypesList,

        /// <summary>
        /// Master Loyalty Programmes List key
        /// </summary>
        MasterLoyaltyProgrammesList,

        /// <summary>
        /// Master Meal Types List key
        /// </summary>
        MasterMealTypesList,

        /// <summary>
        /// Master Master Province List key
        /// </summary>
        MasterProvinceList,

        /// <summary>
        /// Master Exchange Rates List key
        /// </summary>
        MasterExchangeRates,

        /// <summary>
        /// Exchange Rate key
        /// </summary>
        ExchangeRate,

        /// <summary>
        /// Push Notification Message list key
        /// </summary>
        PushNotificationMessageList,

        /// <summary>
        /// Push Notifications OfflineSync List
        /// </summary>
        PushNotificationsOfflineSyncList,

        /// <summary>
        /// Trip Itinerary List key
        /// </summary>
        TripItineraryList,

        /// <summary>
        /// Trip Approval List key
        /// </summary>
        TripApprovalList,

        /// <summary>
        /// The keys from here on carry no explicit values, like the keys above. If a key is ever
        /// stored by its number, inserting one anywhere except the end would shift every later key.
        /// </summary>
        DownloadedAttachmentGuidKey,
        DashboardStatistics,
        LastSyncDetails,
        
        PushNotificationToken,
        UserProfile,
        UserProfileAdditional,
        UserCompanyProfile,
        UserCarList,
        UserDocumentList,
        UserLoyaltyList,
        UserAddressList,
        UserCreditCards,
        UserSignature,
        ExpenseSummary,
        ExpenseDetail,
        FormOfPaymentList,
        ExpenseCategoryRulesList,
        ExpensePermissions,
        
        Receipts,
        OfflineReceipts,

        /// <summary>
        /// Append new keys after the last entry so the existing ordinals stay the same.
        /// </summary>
        DefaultLocations,
        AllAirports,
        TransferUpdates
    }
}
