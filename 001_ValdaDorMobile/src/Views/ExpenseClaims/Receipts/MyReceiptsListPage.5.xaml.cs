/*
 * Code-behind for a Xamarin.Forms page that shows receipts in a Syncfusion data grid. The
 * constructor builds the XAML view, then registers a custom sort comparer for the expense report
 * name, and the grid's group expand and collapse events are passed straight to the view model.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Syncfusion.DataSource;
using Syncfusion.DataSource.Extensions;
using Syncfusion.SfDataGrid.XForms;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Services.ExpenseClaims;
using ValdaDor.Mobile.Platform.Services.ExpenseClaims.Receipts;
using ValdaDor.Mobile.Platform.ViewModels.Base;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Receipts;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Receipts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyReceiptsListPage : ValdaDorPageBase<MyReceiptsListViewModel>
    {
        public MyReceiptsListPage()
        {
            // Must run first, since it creates the dataGrid element that the next statement
            // configures.
            InitializeComponent();

            // Sorting by ExpenseReportName then uses this comparer instead of the grid's default
            // ordering.
            dataGrid.SortComparers.Add(new SortComparer()
            {
                PropertyName = nameof(Receipt.ExpenseReportName),
                Comparer = new ExpenseReportNameComparer()
            });
        }

        private void DataGrid_GroupExpanded(object sender, Syncfusion.SfDataGrid.XForms.GroupExpandedEventArgs e)
        {
            ViewModel.OnGroupExpanded(sender, e);
        }

        private void DataGrid_GroupCollapsed(object sender, Syncfusion.SfDataGrid.XForms.GroupCollapsedEventArgs e)
        {
            ViewModel.OnGroupCollapsed(sender, e);
        }

        protected virtual void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }
}
