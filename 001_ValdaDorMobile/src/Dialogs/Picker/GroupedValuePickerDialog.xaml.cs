/*
 * Shows a frame-based picker dialog that loads its compiled XAML, then keeps its binding context
 * as a typed view model.
 */
using Xamarin.Forms;
using Prism.Services.Dialogs;
using ValdaDor.Mobile.Platform.ViewModels.Dialogs.Pickers;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Dialogs.Picker
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupedValuePickerDialog : Frame
    {
        private ValuePickerViewModel _viewModel;
        public GroupedValuePickerDialog()
        {
            InitializeComponent();
            // Runs after InitializeComponent so a context set in XAML is seen; a missing or
            // other-typed context leaves the field null.
            _viewModel = BindingContext as ValuePickerViewModel;
        }
    }
}
