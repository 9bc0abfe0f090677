using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Documents;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.Documents
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentDetailPage : ValdaDorPageBase<DocumentDetailViewModel>
    {
        /// <summary>
        /// Behaviour and binding context come from ValdaDorPageBase with DocumentDetailViewModel,
        /// not from this class.
        /// </summary>
        public DocumentDetailPage()
        {
            // Must run first so the compiled XAML elements exist before anything uses them.
            InitializeComponent();
        }
    }
}
