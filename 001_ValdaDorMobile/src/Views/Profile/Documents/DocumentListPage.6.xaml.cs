/*
 * Code-behind for the document list page, which hands itself to any view model set as its binding
 * context.
 */
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Documents;
using ValdaDor.Mobile.Platform.Base.View;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.Documents
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentListPage : ValdaDorPageBase<DocumentListViewModel>
    {
        public DocumentListPage()
        {
            InitializeComponent();

            // This runs on every binding context change, so a view model assigned after
            // construction, or a replacement, still gets this page as its View. Contexts that are
            // not IViewModelBase are left untouched.
            BindingContextChanged += (_, __) =>
            {
                if (BindingContext is IViewModelBase vm)
                {
                    vm.View = this;
                }
            };
        }

		private void DocumentNumber_OnTextChanging(object sender, Syncfusion.XForms.TextInputLayout.TextChangingEventArgs e)
		{
		    BindingContext?.ToString();
		}
	}
}
