/*
 * Configures the push notification plugin for Android, then starts it with the app's notification
 * handler. Every setting is a static property on PushNotificationManager, and all of them are
 * assigned before the Initialize call that ends Init. On Android 8.0 and later it also builds one
 * notification channel and one user category for each of thirteen PushCategoryType values. Both
 * use the same PushEnumConversion id and display-name helpers, so a category's channel id and
 * action id are the same string. Below 8.0 only the activity type, the default-channel settings
 * and the final Initialize take effect.
 */
using System.Linq;
using System.Collections.Generic;
using Android.OS;
using Android.App;
using Plugin.PushNotification;
using ValdaDor.Mobile.Platform.Models;
using ValdaDor.Mobile.Droid.PlatformServices.PushNotifications;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.Helpers.Enums;
using static ValdaDor.Mobile.Platform.Models.Helpers.Enums.PushEnumConversion;

namespace ValdaDor.Mobile.Droid.Config
{
    /// <summary>
    /// Holds no state of its own; Init writes process-wide settings on PushNotificationManager.
    /// </summary>
    public static class PushNotificationConfig
    {
        /// <summary>
        /// Expects the app's MainActivity, which is passed to the plugin's Initialize at the end;
        /// none of the earlier steps use it.
        /// </summary>
        public static void Init(MainActivity mainActivity)
        {
            // Sets MainActivity as the activity type the plugin uses for notifications; this
            // relies on the type, not on the instance passed in.
            PushNotificationManager.NotificationActivityType = typeof(MainActivity);

            // These three default-channel settings are assigned on every Android version, even
            // though channels only exist from Android 8.0. Android keys a channel by its id and,
            // once the channel is created on a device, leaves its importance under user control.
            // Changing the importance for existing installs therefore needs a new id rather than
            // an edit here.
            PushNotificationManager.DefaultNotificationChannelImportance = NotificationImportance.High;
            PushNotificationManager.DefaultNotificationChannelId = "co.za.ValdaDor.PushNotifications";
            PushNotificationManager.DefaultNotificationChannelName = "Notifications";

            // Notification channels were added in Android 8.0 (API 26, BuildVersionCodes.O). On
            // older versions this whole block is skipped, including the channel list, the user
            // categories and the icon assignments.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                // Collects thirteen channels, one per category. The local variable names do not
                // match the categories they hold; only the PushCategoryType passed in decides the
                // channel.
                List<NotificationChannelProps> notificationChannelsProps = new List<NotificationChannelProps>();

                // Travel updates alone get Max importance so they can show as a heads-up alert;
                // General below gets Default, and every remaining topic gets High.
                var chatChannel = new NotificationChannelProps(
                    PushCategoryToStringId(PushCategoryType.TravelUpdate),
                    PushCategoryToString(PushCategoryType.TravelUpdate),
                    NotificationImportance.Max);
                // For each channel the first argument is the id from PushCategoryToStringId and
                // the second is the display name from PushCategoryToString, which Android shows in
                // the app's notification settings.
                notificationChannelsProps.Add(chatChannel);

                var productsChannel = new NotificationChannelProps(
                    PushCategoryToStringId(PushCategoryType.Marketing),
                    PushCategoryToString(PushCategoryType.Marketing),
                    NotificationImportance.High);
                notificationChannelsProps.Add(productsChannel);

                var accountChannel = new NotificationChannelProps(
                    PushCategoryToStringId(PushCategoryType.Profile),
                    PushCategoryToString(PushCategoryType.Profile),
                    NotificationImportance.High);
                notificationChannelsProps.Add(accountChannel);

                var rewardsChannel = new NotificationChannelProps(
                    PushCategoryToStringId(PushCategoryType.News),
                    PushCategoryToString(PushCategoryType.News),
                    NotificationImportance.High);
                notificationChannelsProps.Add(rewardsChannel);

                // Security and Approval, like every topic between TravelUpdate and General, are
                // High, which equals the default channel's importance set above.
                var unlockingChannel = new NotificationChannelProps(
                    PushCategoryToStringId(PushCategoryType.Security),
                    PushCategoryToString(PushCategoryType.Security),
                    NotificationImportance.High);
                notificationChannelsProps.Add(unlockingChannel);

                var assistChannel = new NotificationChannelProps(
                    PushCategoryToStringId(PushCategoryType.Approval),
                    PushCategoryToString(PushCategoryType.Approval),
                    NotificationImportance.High);
                notificationChannelsProps.Add(assistChannel);

                var serviceChannel = new NotificationChannelProps(
                    PushCategoryToStringId(PushCategoryType.Itinerary),
                    PushCategoryToString(PushCategoryType.Itinerary),
                    NotificationImportance.High);
                notificationChannelsProps.Add(serviceChannel);

                var quoteChannel = new NotificationChannelProps(
                    PushCategoryToStringId(PushCategoryType.Booking),
                    PushCategoryToString(PushCategoryType.Booking),
                    NotificationImportance.High);
                notificationChannelsProps.Add(quoteChannel);

                var paymentChannel = new NotificationChannelProps(
                    PushCategoryToStringId(PushCategoryType.Payment),
                    PushCategoryToString(PushCategoryType.Payment),
                    NotificationImportance.High);
                notificationChannelsProps.Add(paymentChannel);

                // From Finance onward the entries follow the same id, name and importance pattern;
                // their different indentation has no effect.
                var invoiceChannel = new NotificationChannelProps(
    PushCategoryToStringId(PushCategoryType.Finance),
    PushCategoryToString(PushCategoryType.Finance),
    NotificationImportance.High);
                notificationChannelsProps.Add(invoiceChannel);

                var complaintChannel = new NotificationChannelProps(
    PushCategoryToStringId(PushCategoryType.Feedback),
    PushCategoryToString(PushCategoryType.Feedback),
    NotificationImportance.High);
                notificationChannelsProps.Add(complaintChannel);

                var claimChannel = new NotificationChannelProps(
    PushCategoryToStringId(PushCategoryType.Expense),
    PushCategoryToString(PushCategoryType.Expense),
    NotificationImportance.High);
                notificationChannelsProps.Add(claimChannel);

                // The default channel configured above uses High, so General's Default importance
                // places it below notifications that arrive on the default channel.
                var otherChannel = new NotificationChannelProps(
    PushCategoryToStringId(PushCategoryType.General),
    PushCategoryToString(PushCategoryType.General),
    NotificationImportance.Default);
                notificationChannelsProps.Add(otherChannel);

                // Assigned once the list holds all thirteen entries, and before the Initialize
                // call at the end of Init.
                PushNotificationManager.NotificationChannels = notificationChannelsProps;

                // Mirrors the channel list in the same order. Each category is named by
                // PushCategoryToString and carries a single Default action whose id is
                // PushCategoryToStringId and whose title is the display string. For TravelUpdate,
                // the category name and action title are both PushCategoryToString(TravelUpdate),
                // and the action id equals the TravelUpdate channel id. A new PushCategoryType
                // needs an entry in both lists to get both a channel and a category.
                List<NotificationUserCategory> userCategories = new List<NotificationUserCategory>
            {
                new NotificationUserCategory(
                    PushCategoryToString(PushCategoryType.TravelUpdate),
                    new List<NotificationUserAction>
                    {
                        new NotificationUserAction(
                            PushCategoryToStringId(PushCategoryType.TravelUpdate),
                            PushCategoryToString(PushCategoryType.TravelUpdate),
                            NotificationActionType.Default)
                    }),
                 new NotificationUserCategory(
                    PushCategoryToString(PushCategoryType.Marketing),
                    new List<NotificationUserAction>
                    {
                        new NotificationUserAction(
                            PushCategoryToStringId(PushCategoryType.Marketing),
                            PushCategoryToString(PushCategoryType.Marketing),
                            NotificationActionType.Default)
                    }),
                 new NotificationUserCategory(
                    PushCategoryToString(PushCategoryType.Profile),
                    new List<NotificationUserAction>
                    {
                        new NotificationUserAction(
                            PushCategoryToStringId(PushCategoryType.Profile),
                            PushCategoryToString(PushCategoryType.Profile),
                            NotificationActionType.Default)
                    }),
                   new NotificationUserCategory(
                    PushCategoryToString(PushCategoryType.News),
                    new List<NotificationUserAction>
                    {
                        new NotificationUserAction(
                            PushCategoryToStringId(PushCategoryType.News),
                            PushCategoryToString(PushCategoryType.News),
                            NotificationActionType.Default)
                    }),
                   new NotificationUserCategory(
                    PushCategoryToString(PushCategoryType.Security),
                    new List<NotificationUserAction>
                    {
                        new NotificationUserAction(
                            PushCategoryToStringId(PushCategoryType.Security),
                            PushCategoryToString(PushCategoryType.Security),
                            NotificationActionType.Default)
                    }),
                   new NotificationUserCategory(
                    PushCategoryToString(PushCategoryType.Approval),
                    new List<NotificationUserAction>
                    {
                        new NotificationUserAction(
                            PushCategoryToStringId(PushCategoryType.Approval),
                            PushCategoryToString(PushCategoryType.Approval),
                            NotificationActionType.Default)
                    }),
                   new NotificationUserCategory(
                    PushCategoryToString(PushCategoryType.Itinerary),
                    new List<NotificationUserAction>
                    {
                        new NotificationUserAction(
                            PushCategoryToStringId(PushCategoryType.Itinerary),
                            PushCategoryToString(PushCategoryType.Itinerary),
                            NotificationActionType.Default)
                    }),
                   new NotificationUserCategory(
                    PushCategoryToString(PushCategoryType.Booking),
                    new List<NotificationUserAction>
                    {
                        new NotificationUserAction(
                            PushCategoryToStringId(PushCategoryType.Booking),
                            PushCategoryToString(PushCategoryType.Booking),
                            NotificationActionType.Default)
                    }),
                   new NotificationUserCategory(
                    PushCategoryToString(PushCategoryType.Payment),
                    new List<NotificationUserAction>
                    {
                        new NotificationUserAction(
                            PushCategoryToStringId(PushCategoryType.Payment),
                            PushCategoryToString(PushCategoryType.Payment),
                            NotificationActionType.Default)
                    }),
                    new NotificationUserCategory(
                    PushCategoryToString(PushCategoryType.Finance),
                    new List<NotificationUserAction>
                    {
                        new NotificationUserAction(
                            PushCategoryToStringId(PushCategoryType.Finance),
                            PushCategoryToString(PushCategoryType.Finance),
                            NotificationActionType.Default)
                    }),
                    new NotificationUserCategory(
                    PushCategoryToString(PushCategoryType.Feedback),
                    new List<NotificationUserAction>
                    {
                        new NotificationUserAction(
                            PushCategoryToStringId(PushCategoryType.Feedback),
                            PushCategoryToString(PushCategoryType.Feedback),
                            NotificationActionType.Default)
                    }),
                    new NotificationUserCategory(
                    PushCategoryToString(PushCategoryType.Expense),
                    new List<NotificationUserAction>
                    {
                        new NotificationUserAction(
                            PushCategoryToStringId(PushCategoryType.Expense),
                            PushCategoryToString(PushCategoryType.Expense),
                            NotificationActionType.Default)
                    }),
                     new NotificationUserCategory(
                    PushCategoryToString(PushCategoryType.General),
                    new List<NotificationUserAction>
                    {
                        new NotificationUserAction(
                            PushCategoryToStringId(PushCategoryType.General),
                            PushCategoryToString(PushCategoryType.General),
                            NotificationActionType.Default)
                    })
            };

                // Converted to an array because the registration method takes one; the list is not
                // used afterwards.
                PushNotificationManager.RegisterUserNotificationCategories(userCategories.ToArray());

                // The small and large notification icons both use the app icon drawable. Because
                // this sits inside the version check, neither is assigned below Android 8.0.
                PushNotificationManager.IconResource = Resource.Drawable.Icon;
                PushNotificationManager.LargeIconResource = Resource.Drawable.Icon;
            }

            // Runs on every Android version, and runs last, after all the static settings above
            // are in place. A new ValdaDorPushNotificationHandler is handed to the plugin. The
            // three bool flags are passed by position, so their meaning comes from the plugin's
            // Initialize overload.
            PushNotificationManager.Initialize(mainActivity, new ValdaDorPushNotificationHandler(), false, true, false);
        }
    }
}
