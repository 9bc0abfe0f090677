/*
 * Subclasses the Syncfusion numeric text box and adds no members or behavior.
 */
using Syncfusion.SfNumericTextBox.XForms;

namespace ValdaDor.Mobile.Platform.Renders
{
    public class ValdaDorNumericTextBox : SfNumericTextBox
    {
        public ValdaDorNumericTextBox() : base()
        {
        }
    }
}
