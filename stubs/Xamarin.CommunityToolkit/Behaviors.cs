// Stands in for the Community Toolkit's EventToCommandBehavior and ListToStringConverter: the
// behaviour runs its command when the named event fires (as the Prism stand-in's behaviour does);
// the converter joins a list's items with the separator.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Behaviors
{
    public class EventToCommandBehavior : Prism.Behaviors.EventToCommandBehavior
    {
    }
}

namespace Xamarin.CommunityToolkit.Converters
{
    public class ListToStringConverter : IValueConverter
    {
        public string Separator { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is IEnumerable items ? string.Join(Separator, items.Cast<object>()) : string.Empty;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
