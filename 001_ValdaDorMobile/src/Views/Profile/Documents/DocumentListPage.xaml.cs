using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Documents;
using ValdaDor.Mobile.Services.Models;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.Documents
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentListPage : ValdaDorPageBase<DocumentListViewModel>
    {
        /// <summary>
        /// Behaviour and data come from DocumentListViewModel through the ValdaDorPageBase type
        /// argument, so this constructor only needs to build the markup-defined layout.
        /// </summary>
        public DocumentListPage()
        {
            // Must run before anything touches named elements from the markup, which stay null
            // until then.
            InitializeComponent();
        }
    }
}
