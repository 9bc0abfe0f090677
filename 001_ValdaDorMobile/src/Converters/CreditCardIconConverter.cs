/*
 * Maps a credit card container type to a fixed display string for XAML bindings, with one case per
 * card brand. The reverse conversion is not supported, so bindings that use this converter must be
 * one-way.
 */
using System;
using Syncfusion.XForms.TextInputLayout;
using ValdaDor.Mobile.Models;
using ValdaDor.Mobile.Platform.Models.DataModels.CreditCard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace ValdaDor.Mobile.Converters
{
    public class CreditCardIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast requires value to be a boxed CreditCardContainerType; null or any
            // other type throws instead of reaching the default case.
            CreditCardContainerType type = (CreditCardContainerType)value;
            switch (type)
            {
                case CreditCardContainerType.Danamon:
                    return "";
                case CreditCardContainerType.BCA:
                    return "BCA";
                case CreditCardContainerType.Amex:
                    return "";
                case CreditCardContainerType.Visa:
                    return "";
                case CreditCardContainerType.MasterCard:
                    return "";
                default:
                    return "";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
