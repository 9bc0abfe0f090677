// Stands in for the numeric text box of Syncfusion.SfNumericTextBox.XForms. The compiled app only
// derives its own numeric box from it, so it is a plain numeric-keyboard Entry.
using Xamarin.Forms;

namespace Syncfusion.SfNumericTextBox.XForms
{
    public class SfNumericTextBox : Entry
    {
        public SfNumericTextBox()
        {
            Keyboard = Keyboard.Numeric;
        }
    }
}
