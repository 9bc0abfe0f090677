/*
 * Maps a push notification category to the glyph string shown as its icon, for one-way bindings
 * only.
 */
using System;
using System.Globalization;
using ValdaDor.Mobile.Platform.Models.Enums;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Notifications
{
    public class PushNotificationCategoryToIconValueConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or any value that is not a PushCategoryType falls back to the same glyph as
            // PushCategoryType.General instead of throwing.
            if (!(value is PushCategoryType category)) return "\uF0A1";
            // Each listed category has its own glyph. An enum value outside the listed members,
            // for example an integer cast to PushCategoryType, reaches the discard arm and throws
            // ArgumentOutOfRangeException.
            return category switch
            {
                PushCategoryType.NewChat => "\uE29B",
                PushCategoryType.Finance => "\uF5A0",
                PushCategoryType.UserInterest => "\uF8FA",
                PushCategoryType.TripCancelled => "\uF336",
                PushCategoryType.TravelUpdate => "\uF543",
                PushCategoryType.Profile => "\uF51E",
                PushCategoryType.Payment => "\uF09D",
                PushCategoryType.Booking => "\uF2C2",
                PushCategoryType.CustomContent => "\uF30D",
                PushCategoryType.AirTicket => "\uF672",
                PushCategoryType.Security => "\uF1EA",
                PushCategoryType.MfaVerification => "\uF086",
                PushCategoryType.General => "\uF0A1",
                _ => throw new ArgumentOutOfRangeException()
            };
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back is not supported, so a two-way binding that writes back would throw
            // here.
            throw new NotImplementedException();
        }
    }
}
