// Stands in for the numeric text box of Syncfusion.SfNumericTextBox.XForms: a numeric-keyboard
// Entry whose Value follows the number typed, and whose text shows a Value that is set.
using System.Globalization;
using Xamarin.Forms;

namespace Syncfusion.SfNumericTextBox.XForms
{
    public class SfNumericTextBox : Entry
    {
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(object), typeof(SfNumericTextBox), null, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SfNumericTextBox)b).Text = System.Convert.ToString(n, CultureInfo.InvariantCulture));

        public SfNumericTextBox()
        {
            Keyboard = Keyboard.Numeric;
            TextChanged += (s, e) =>
            {
                if (decimal.TryParse(e.NewTextValue, NumberStyles.Number, CultureInfo.InvariantCulture, out var number) && !number.Equals(Value))
                    Value = number;
            };
        }

        public object Value { get => GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
    }
}
