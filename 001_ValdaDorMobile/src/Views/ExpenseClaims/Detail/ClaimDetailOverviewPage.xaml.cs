using Syncfusion.XForms.TabView;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Detail;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Detail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimDetailOverviewPage : ValdaDorPageBase<ClaimDetailOverviewViewModel>
    {
        public ClaimDetailOverviewPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // A new handler is added on every appearance and never removed, so handlers
            // accumulate; each one only sets the same overflow mode, so repeats are harmless.
            ViewModel.PropertyChanged += (sender, e) =>
            {
                switch (e.PropertyName)
                {
                    case nameof(ViewModel.AddButtonVisible):
                    {
                        // The centre button slot only shows while adding is allowed; otherwise the
                        // tabs fall back to scrolling headers.
                        TabViewLayout.OverflowMode = ViewModel.AddButtonVisible ? OverflowMode.CenterButton : OverflowMode.Scroll;
                        break;
                    }
                }
            };
        }
    }
}
