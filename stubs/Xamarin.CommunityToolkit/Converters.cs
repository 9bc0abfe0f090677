// Stands in for FuncConverter and ListToStringConverter of Xamarin.CommunityToolkit: one-way value
// converters, the first running the function its caller hands in, the second joining a list's items
// with its Separator.
using System;
using System.Collections;
using System.Linq;
using System.Globalization;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Converters
{
    public class FuncConverter<TSource, TTarget> : IValueConverter
    {
        private readonly Func<TSource, TTarget> _convert;

        public FuncConverter(Func<TSource, TTarget> convert) => _convert = convert;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            _convert(value is TSource source ? source : default);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }

    public class ListToStringConverter : IValueConverter
    {
        public string Separator { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is IEnumerable items ? string.Join(Separator, items.Cast<object>()) : null;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
