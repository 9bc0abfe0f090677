/*
 * Code-behind for a Frame-based dialog whose content is declared in XAML and compiled at build
 * time.
 */
using ValdaDor.Mobile.Platform.ViewModels.Dialogs.Travel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Dialogs.Travel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransferUpdateListDialog : Frame
    {
        public TransferUpdateListDialog()
        {
            // Loads the XAML-declared children; without this call the frame shows none of them.
            InitializeComponent();
        }
    }
}
