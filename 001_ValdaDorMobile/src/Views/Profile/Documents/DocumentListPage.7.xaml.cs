using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Documents;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.Documents {
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentListPage : ValdaDorPageBase<DocumentListViewModel> {
        public DocumentListPage() {
            // Builds the XAML tree; named elements such as DocumentList stay null until this call
            // has run.
            InitializeComponent();
        }
    }
}
