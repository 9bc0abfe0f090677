/*
 * Code-behind for an expense menu page that passes the index of a tapped chart legend item to its
 * view model as the selected chart index.
 */
using Syncfusion.SfChart.XForms;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Summary;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Summary
{
    public partial class ExpenseMenuPage : ValdaDorPageBase<ExpenseMenuViewModel>
    {
        public ExpenseMenuPage()
        {
            InitializeComponent();
        }

        private void SfChart_OnLegendItemClicked(object sender, ChartLegendItemClickedEventArgs e)
        {
            // Taps that arrive while no view model is attached are ignored.
            if (ViewModel != null)
            {
                ViewModel.SelectedChartIndex = e.LegendItem.Index;
            }
        }
    }
}
