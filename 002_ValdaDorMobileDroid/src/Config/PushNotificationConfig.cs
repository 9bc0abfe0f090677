using System.Linq;
using System.Collections.Generic;
using Android.OS;
using Android.App;
using Plugin.PushNotification;
using ValdaDor.Mobile.Platform.Models;
using ValdaDor.Mobile.Droid.PlatformServices.PushNotifications;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.Helpers.Enums;
using ValdaDor.Mobile.Platform.Services.Permissions;
using static ValdaDor.Mobile.Platform.Models.Helpers.Enums.PushEnumConversion;

namespace ValdaDor.Mobile.Droid.Config
{
    /// <summary>
    /// Configures Plugin.PushNotification: default channel, one channel and one category per push
    /// topic, icons, then initialization.
    /// </summary>
    public static class PushNotificationConfig
    {
        public static void Init(MainActivity mainActivity)
        {
            // Tapping a notification opens MainActivity.
            PushNotificationManager.NotificationActivityType = typeof(MainActivity);

            PushNotificationManager.DefaultNotificationChannelImportance = NotificationImportance.High;
            // Default channel for messages that name no channel; Android keeps a channel's
            // settings once created, so changing this id creates a new channel instead of updating
            // the old one.
            PushNotificationManager.DefaultNotificationChannelId = "co.za.ValdaDor.PushNotifications";
            PushNotificationManager.DefaultNotificationChannelName = "Notifications";

            // Notification channels exist only from Android 8.0 (API 26); on older versions only
            // the defaults above and the final Initialize call apply.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                // One channel per PushCategoryType; the id comes from PushCategoryToStringId and
                // the user-visible name from PushCategoryToString, so an incoming message must
                // carry the matching id to land in its channel.
                List<NotificationChannelProps> notificationChannelsProps = new List<NotificationChannelProps>();

                // Chat alone gets Max importance so it can show as a heads-up alert; Other below
                // gets Default, and every remaining topic gets High.
                var chatChannel = new NotificationChannelProps(
                    PushCategoryToStringId(PushCategoryType.Chat),
                    PushCategoryToString(PushCategoryType.Chat),
                    NotificationImportance.Max);
                notificationChannelsProps.Add(chatChannel);

                var productsChannel = new NotificationChannelProps(
                    PushCategoryToStringId(PushCategoryType.Products),
                    PushCategoryToString(PushCategoryType.Products),
                    NotificationImportance.High);
                notificationChannelsProps.Add(productsChannel);

                var accountChannel = new NotificationChannelProps(
                    PushCategoryToStringId(PushCategoryType.Account),
                    PushCategoryToString(PushCategoryType.Account),
                    NotificationImportance.High);
                notificationChannelsProps.Add(accountChannel);

                var rewardsChannel = new NotificationChannelProps(
                    PushCategoryToStringId(PushCategoryType.Rewards),
                    PushCategoryToString(PushCategoryType.Rewards),
                    NotificationImportance.High);
                notificationChannelsProps.Add(rewardsChannel);

                var unlockingChannel = new NotificationChannelProps(
                    PushCategoryToStringId(PushCategoryType.Unlocking),
                    PushCategoryToString(PushCategoryType.Unlocking),
                    NotificationImportance.High);
                notificationChannelsProps.Add(unlockingChannel);

                var assistChannel = new NotificationChannelProps(
                    PushCategoryToStringId(PushCategoryType.Assist),
                    PushCategoryToString(PushCategoryType.Assist),
                    NotificationImportance.High);
                notificationChannelsProps.Add(assistChannel);

                var serviceChannel = new NotificationChannelProps(
                    PushCategoryToStringId(PushCategoryType.Service),
                    PushCategoryToString(PushCategoryType.Service),
                    NotificationImportance.High);
                notificationChannelsProps.Add(serviceChannel);

                var quoteChannel = new NotificationChannelProps(
                    PushCategoryToStringId(PushCategoryType.Quote),
                    PushCategoryToString(PushCategoryType.Quote),
                    NotificationImportance.High);
                notificationChannelsProps.Add(quoteChannel);

                var paymentChannel = new NotificationChannelProps(
                    PushCategoryToStringId(PushCategoryType.Payment),
                    PushCategoryToString(PushCategoryType.Payment),
                    NotificationImportance.High);
                notificationChannelsProps.Add(paymentChannel);

                // Importance is fixed when Android first creates a channel; editing these values
                // later does not change channels already on a device.
                var invoiceChannel = new NotificationChannelProps(
    PushCategoryToStringId(PushCategoryType.Invoice),
    PushCategoryToString(PushCategoryType.Invoice),
    NotificationImportance.High);
                notificationChannelsProps.Add(invoiceChannel);

                var complaintChannel = new NotificationChannelProps(
    PushCategoryToStringId(PushCategoryType.Complaint),
    PushCategoryToString(PushCategoryType.Complaint),
    NotificationImportance.High);
                notificationChannelsProps.Add(complaintChannel);

                var claimChannel = new NotificationChannelProps(
    PushCategoryToStringId(PushCategoryType.Claim),
    PushCategoryToString(PushCategoryType.Claim),
    NotificationImportance.High);
                notificationChannelsProps.Add(claimChannel);

                // Catch-all topic, kept at the lowest importance in this list so it makes less
                // noise than the named topics.
                var otherChannel = new NotificationChannelProps(
    PushCategoryToStringId(PushCategoryType.Other),
    PushCategoryToString(PushCategoryType.Other),
    NotificationImportance.Default);
                notificationChannelsProps.Add(otherChannel);

                // Assigned before Initialize below, which is where the plugin uses these settings.
                PushNotificationManager.NotificationChannels = notificationChannelsProps;

                // Categories are keyed by the display string, while each single action uses the id
                // string; a new topic needs an entry here and a channel above.
                List<NotificationUserCategory> userCategories = new List<NotificationUserCategory>
            {
                new NotificationUserCategory(
                    PushCategoryToString(PushCategoryType.Chat),
                    new List<NotificationUserAction>
                    {
                        new NotificationUserAction(
                            PushCategoryToStringId(PushCategoryType.Chat),
                            PushCategoryToString(PushCategoryType.Chat),
                            NotificationActionType.Default)
                    }),
                 new NotificationUserCategory(
                    PushCategoryToString(PushCategoryType.Products),
                    new List<NotificationUserAction>
                    {
                        new NotificationUserAction(
                            PushCategoryToStringId(PushCategoryType.Products),
                            PushCategoryToString(PushCategoryType.Products),
                            NotificationActionType.Default)
                    }),
                 new NotificationUserCategory(
                    PushCategoryToString(PushCategoryType.Account),
                    new List<NotificationUserAction>
                    {
                        new NotificationUserAction(
                            PushCategoryToStringId(PushCategoryType.Account),
                            PushCategoryToString(PushCategoryType.Account),
                            NotificationActionType.Default)
                    }),
                   new NotificationUserCategory(
                    PushCategoryToString(PushCategoryType.Rewards),
                    new List<NotificationUserAction>
                    {
                        new NotificationUserAction(
                            PushCategoryToStringId(PushCategoryType.Rewards),
                            PushCategoryToString(PushCategoryType.Rewards),
                            NotificationActionType.Default)
                    }),
                   new NotificationUserCategory(
                    PushCategoryToString(PushCategoryType.Unlocking),
                    new List<NotificationUserAction>
                    {
                        new NotificationUserAction(
                            PushCategoryToStringId(PushCategoryType.Unlocking),
                            PushCategoryToString(PushCategoryType.Unlocking),
                            NotificationActionType.Default)
                    }),
                   new NotificationUserCategory(
                    PushCategoryToString(PushCategoryType.Assist),
                    new List<NotificationUserAction>
                    {
                        new NotificationUserAction(
                            PushCategoryToStringId(PushCategoryType.Assist),
                            PushCategoryToString(PushCategoryType.Assist),
                            NotificationActionType.Default)
                    }),
                   new NotificationUserCategory(
                    PushCategoryToString(PushCategoryType.Service),
                    new List<NotificationUserAction>
                    {
                        new NotificationUserAction(
                            PushCategoryToStringId(PushCategoryType.Service),
                            PushCategoryToString(PushCategoryType.Service),
                            NotificationActionType.Default)
                    }),
                   new NotificationUserCategory(
                    PushCategoryToString(PushCategoryType.Quote),
                    new List<NotificationUserAction>
                    {
                        new NotificationUserAction(
                            PushCategoryToStringId(PushCategoryType.Quote),
                            PushCategoryToString(PushCategoryType.Quote),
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
                    PushCategoryToString(PushCategoryType.Invoice),
                    new List<NotificationUserAction>
                    {
                        new NotificationUserAction(
                            PushCategoryToStringId(PushCategoryType.Invoice),
                            PushCategoryToString(PushCategoryType.Invoice),
                            NotificationActionType.Default)
                    }),
                    new NotificationUserCategory(
                    PushCategoryToString(PushCategoryType.Complaint),
                    new List<NotificationUserAction>
                    {
                        new NotificationUserAction(
                            PushCategoryToStringId(PushCategoryType.Complaint),
                            PushCategoryToString(PushCategoryType.Complaint),
                            NotificationActionType.Default)
                    }),
                    new NotificationUserCategory(
                    PushCategoryToString(PushCategoryType.Claim),
                    new List<NotificationUserAction>
                    {
                        new NotificationUserAction(
                            PushCategoryToStringId(PushCategoryType.Claim),
                            PushCategoryToString(PushCategoryType.Claim),
                            NotificationActionType.Default)
                    }),
                     new NotificationUserCategory(
                    PushCategoryToString(PushCategoryType.Other),
                    new List<NotificationUserAction>
                    {
                        new NotificationUserAction(
                            PushCategoryToStringId(PushCategoryType.Other),
                            PushCategoryToString(PushCategoryType.Other),
                            NotificationActionType.Default)
                    })
            };

                // Categories are registered only on API 26 and above because this call sits inside
                // the version check.
                PushNotificationManager.RegisterUserNotificationCategories(userCategories.ToArray());

                // The same app icon serves as both small and large notification icon.
                PushNotificationManager.IconResource = Resource.Drawable.Icon;
                PushNotificationManager.LargeIconResource = Resource.Drawable.Icon;
            }

            // Must run last so every setting above is in place when the plugin starts; the handler
            // class receives incoming and tapped notifications.
            PushNotificationManager.Initialize(mainActivity, new ValdaDorPushNotificationHandler(), false, true, false);
        }
    }
}
