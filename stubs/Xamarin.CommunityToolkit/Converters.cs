// Stands in for the converters of Xamarin.CommunityToolkit that the app uses: InvertedBoolConverter
// turns a bool into its opposite, both ways; FuncConverter runs one way the function its caller
// hands in.
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Converters
{
    public class InvertedBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Convert(value, targetType, parameter, culture);
    }

    public class FuncConverter<TSource, TTarget> : IValueConverter
    {
        private readonly Func<TSource, TTarget> _convert;

        public FuncConverter(Func<TSource, TTarget> convert) => _convert = convert;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            _convert(value is TSource source ? source : default);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
