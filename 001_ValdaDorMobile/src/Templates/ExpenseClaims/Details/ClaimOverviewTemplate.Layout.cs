/*
 * Builds the claim overview in code: a vertical stack of labels bound to fields of the binding
 * context's ClaimDetails, plus a submit button, wrapped in a scroll view inside a pull-to-refresh
 * view. All data and commands come through string binding paths resolved against this template's
 * BindingContext, so renamed view model properties are not caught at compile time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.ExpenseClaims.Details
{
    [XamlFilePath("Templates\\ExpenseClaims\\Details\\ClaimOverviewTemplate.xaml")]
    public partial class ClaimOverviewTemplate : StackLayout
    {
        /// <summary>
        /// Creates and attaches a new view tree on every call, so it should run once per instance.
        /// </summary>
        private void BuildOverviewLayout()
        {
            var claimList = new StackLayout();

            var nameLabel = new Label();
            nameLabel.SetBinding(Label.TextProperty, "ClaimDetails.Name");
            claimList.Children.Add(nameLabel);

            var referenceLabel = new Label();
            referenceLabel.SetBinding(Label.TextProperty, "ClaimDetails.Reference");
            claimList.Children.Add(referenceLabel);

            var statusLabel = new Label();
            statusLabel.SetBinding(Label.TextProperty, "ClaimDetails.Status.Description");
            // Colour comes from the same status object as the text, so it must convert to a
            // Xamarin Color.
            statusLabel.SetBinding(Label.TextColorProperty, "ClaimDetails.Status.Colour");
            claimList.Children.Add(statusLabel);

            var currencyLabel = new Label();
            currencyLabel.SetBinding(Label.TextProperty, "ClaimDetails.Currency");
            claimList.Children.Add(currencyLabel);

            var totalLabel = new Label();
            totalLabel.SetBinding(Label.TextProperty, "ClaimDetails.Total.TotalIncl");
            claimList.Children.Add(totalLabel);

            var itemsCountLabel = new Label();
            // Shows the item count as text, not the items themselves.
            itemsCountLabel.SetBinding(Label.TextProperty, "ClaimDetails.Items.Count");
            claimList.Children.Add(itemsCountLabel);

            var submittedByLabel = new Label();
            submittedByLabel.SetBinding(Label.TextProperty, "ClaimDetails.SubmittedBy");
            claimList.Children.Add(submittedByLabel);

            var businessUnitLabel = new Label();
            businessUnitLabel.SetBinding(Label.TextProperty, "ClaimDetails.BusinessUnit.Name");
            claimList.Children.Add(businessUnitLabel);

            var dateCreatedLabel = new Label();
            dateCreatedLabel.SetBinding(Label.TextProperty, "ClaimDetails.DateCreated");
            claimList.Children.Add(dateCreatedLabel);

            var lastModifiedLabel = new Label();
            lastModifiedLabel.SetBinding(Label.TextProperty, "ClaimDetails.LastModified");
            claimList.Children.Add(lastModifiedLabel);

            var submitButton = new Button { Text = "Submit for approval" };
            submitButton.SetBinding(Button.CommandProperty, "SubmitForApprovalClickCommand");
            // Hides the button unless IsEditingEnabled is true.
            submitButton.SetBinding(VisualElement.IsVisibleProperty, "IsEditingEnabled");
            claimList.Children.Add(submitButton);

            // The scroll view sits inside the refresh view so that pulling down on scrollable
            // content starts a refresh.
            var refreshView = new RefreshView
            {
                Content = new ScrollView { Content = claimList }
            };
            // Two-way binding lets the control set IsRefreshing on a pull and the view model clear
            // it to stop the spinner.
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing", BindingMode.TwoWay);
            refreshView.SetBinding(RefreshView.CommandProperty, "RefreshDataClickCommand");

            Children.Add(refreshView);
        }
    }
}
