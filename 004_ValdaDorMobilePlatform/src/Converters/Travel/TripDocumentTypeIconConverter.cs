/*
 * Picks a glyph string for an attachment file type. Document, Pdf and Image each have their own
 * glyph. Any other type, and any non-enum input, share one fallback glyph.
 */
using System;
using System.Globalization;
using ValdaDor.Mobile.Platform.Models.Enums;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Travel
{
    public class TripDocumentTypeIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null and values of other types skip the switch and reach the same fallback glyph as
            // unlisted enum values.
            if (value is AttachmentFileType attachmentFileType)
            {
                switch (attachmentFileType)
                {
                    case AttachmentFileType.Document:
                        return "" + "\uE5ED";
                    case AttachmentFileType.Pdf:
                        return "" + "\uF1C5";
                    case AttachmentFileType.Image:
                        return "" + "\uF1C1";
                    default:
                        return "" + "\uF06A";
                }
            }

            // Same glyph as the default case, so callers see one result for every unknown input.
            return "" + "\uF06A";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
