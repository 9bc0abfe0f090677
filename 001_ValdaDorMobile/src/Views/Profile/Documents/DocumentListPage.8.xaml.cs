/*
 * Code-behind for a compiled-XAML Xamarin.Forms page whose generic base class is typed to the
 * document list view model.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Documents;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.Documents
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentListPage : ValdaDorPageBase<DocumentListViewModel>
    {
        public DocumentListPage()
        {
            // Builds the controls declared in the XAML; named elements stay null until this
            // returns.
            InitializeComponent();
        }
    }
}
