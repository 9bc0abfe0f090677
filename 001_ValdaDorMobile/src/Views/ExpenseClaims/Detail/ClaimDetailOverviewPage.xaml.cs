/*
 * Switches a tab view's overflow mode between a centre button and scrolling to follow the view
 * model's AddButtonVisible value. On first appearance it subscribes once to the view model's
 * PropertyChanged, and the handler updates the layout whenever that property changes.
 */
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
        /// <summary>
        /// Set when the handler is attached and never cleared.
        /// </summary>
        private bool _isViewModelWatched;

        public ClaimDetailOverviewPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The handler is added on the first appearance only, so a return to the page adds
            // no second one.
            if (_isViewModelWatched)
                return;
            _isViewModelWatched = true;
            // ViewModel must already be assigned by the first appearance.
            ViewModel.PropertyChanged += (sender, e) =>
            {
                switch (e.PropertyName)
                {
                    case nameof(ViewModel.AddButtonVisible):
                    {
                        // True gives CenterButton and false gives Scroll.
                        TabViewLayout.OverflowMode = ViewModel.AddButtonVisible ? OverflowMode.CenterButton : OverflowMode.Scroll;
                        break;
                    }
                }
            };
        }
    }
}
