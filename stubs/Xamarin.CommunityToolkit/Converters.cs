// Stands in for FuncConverter of Xamarin.CommunityToolkit: a one-way value converter that runs the
// function its caller hands in.
using System;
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
}
