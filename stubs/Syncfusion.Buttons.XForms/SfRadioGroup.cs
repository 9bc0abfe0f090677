// Stands in for Syncfusion's radio group: a plain layout that holds its radio buttons.
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class SfRadioGroup : StackLayout
    {
    }
}
