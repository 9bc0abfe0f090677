/*
 * Reduces a cart status to one of three glyphs. A trip-ready status gets one glyph, the
 * in-progress and awaiting statuses share a second, and cancelled, expired, failed and any other
 * status get a third. Non-status input returns an empty string.
 */
using System;
using System.Globalization;
using ValdaDor.Mobile.Platform.Models.Enums.StatusTypes;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Travel
{
    public class TripItineraryCartStatusIconConverter : IValueConverter
    {
        private readonly string _futureAndPastIcon = "" + "\uF336";
        private readonly string _pendingIcon = "" + "\uE243";
        private readonly string _cancelledIcon = "" + "\uE242";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or a differently typed value shows no glyph.
            if (!(value is CartStatusType cartStatus))
                return "";
            
            switch (cartStatus)
            {
                case CartStatusType.TripReadyTravel:        
                    return _futureAndPastIcon;
                // Payment, approval, open, current and waiting-for-documents states all share the
                // pending glyph, because the case labels fall through.
                case CartStatusType.PaymentPending:
                case CartStatusType.ApprovalTravel:
                case CartStatusType.OpenTravel:
                case CartStatusType.Current:
                case CartStatusType.ApprovedWaitingDocuments:
                case CartStatusType.Approval:
                    return _pendingIcon;
                case CartStatusType.Cancelled:
                case CartStatusType.Expired:
                case CartStatusType.FailedBooking:
                    return _cancelledIcon;
                // Statuses with no case here are shown as cancelled, not pending.
                default:
                    return _cancelledIcon;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
