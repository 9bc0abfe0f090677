using Syncfusion.SfPullToRefresh.XForms;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Documents;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.Documents
{
    /// <summary>
    /// Represents the documents list page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentListPage : ValdaDorPageBase<DocumentListViewModel>
    {
		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentListPage"/> class.
		/// </summary>
		public DocumentListPage()
        {
            // Builds the XAML tree, including the pull-to-refresh list bound to the view model's
            // Documents, RefreshCommand and IsRefreshing.
            InitializeComponent();
        }
    }
}
