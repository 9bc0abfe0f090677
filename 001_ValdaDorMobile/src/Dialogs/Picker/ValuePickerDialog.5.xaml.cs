using ValdaDor.Mobile.Converters;
using ValdaDor.Mobile.Localization;
using ValdaDor.Mobile.Platform.Abstractions.Picker;
using ValdaDor.Mobile.Platform.Abstractions.Providers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Dialogs.Picker
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValuePickerDialog : Frame
    {
    }
}
