/*
 * Code-behind for the expense claim page that adjusts its controls once the view model reports it
 * is populated. When a binding context arrives, the page subscribes to the view model's populated
 * event. That handler widens the category's maximum amount for editable claims, clamps it against
 * the claim's other lines, sets the currency flags and hooks each additional field's appear event.
 * Fields that appear after initial loading are wrapped in a grey frame and added to
 * AdditionalFields.
 */
using Syncfusion.DataSource.Extensions;
using System;
using System.Linq;
using ValdaDor.Mobile.Abstractions;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Interfaces.Services;
using ValdaDor.Mobile.Platform.Models.Validation.ValidationObjects;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Claims
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseClaimPage : ValdaDorPageBase<ExpenseClaimViewModel>
    {
        #region Navigation

        /// <summary>
        /// Set on the first PageLoading call so that later appearances do not remove further
        /// children.
        /// </summary>
        private bool _expanderIconFixed;

        protected override void OnAppearing()
        {
            // Control cleanup runs only after the view model has finished its initial load.
            if (ViewModel.InitialComplete)
                PageLoading();
            base.OnAppearing();
        }

        /// <summary>
        /// Used to clean up controls as they are unreliable on final page load
        /// </summary>
        void PageLoading()
        {
            // correct label colours
            ExpenseCategory.RequestLayout();
            ForeignAmount.RequestLayout();
            LocalAmount.RequestLayout();

            // correct additional fields expander icon
            var b = AdditionalFields;
            // Drops the last child of the additional fields layout, on the first load only.
            if (!_expanderIconFixed)
            {
                _expanderIconFixed = true;
                b.Children.Remove(b.Children.Last());
            }

            ViewModel.PageLoading();
        }

        #endregion

        #region Events

        protected override void OnBindingContextChanged()
        {
            // A handler is subscribed each time the binding context changes to a non-null
            // ExpenseClaimViewModel.
            if (BindingContext != null && ViewModel is ExpenseClaimViewModel expenseClaim)
            {
                expenseClaim.OnPopulatedEvent += ExpenseClaim_OnPopulatedEvent;
            }
            base.OnBindingContextChanged();
        }

        private void ExpenseClaim_OnPopulatedEvent(object sender, ExpenseClaimViewModel e)
        {
            if (e.ExpenseCategory?.Value != null)
            {
                if (e.IsClaimEditable)
                {
                    // With MaxValue 100, lower is 90 for a claim in fixed status and 0 otherwise,
                    // and MaxValue then becomes 110.
                    var lower = e.MyClaims.Claim.Status.IsInFixedStatus() ? decimal.Round(e.ExpenseCategory.Value.MaxValue * 0.9M) : 0;
                    decimal total = 0;
                    e.ExpenseCategory.Value.MaxValue = decimal.Round(e.ExpenseCategory.Value.MaxValue * 1.1M);

                    // Lines with ObjType -1 add their LocalAmount. Other lines add ConvertedAmount
                    // only when the selected currency differs from the app currency.
                    foreach (var item in e.MyClaims.Claim.AllClaimLines)
                    {
                        if (item.ObjType == -1)
                            total += item.LocalAmount;
                        else if(item.ObjType != -1 && e.Currency?.Value != null && e.Currency.Value.CurrencyCode != AppSettingsManager.Current.AppCurrency)
                            total += item.ConvertedAmount;
                    }
                    // The cap is lowered only when the total already exceeds TotalMaxValue. For
                    // example, with TotalMaxValue 500 and total 520, MaxValue 110 becomes -20 and
                    // is then raised to lower, which is 90 or 0.
                    if (e.ExpenseCategory.Value.MaxValue > (e.ExpenseCategory.Value.TotalMaxValue - total) && total > e.ExpenseCategory.Value.TotalMaxValue)
                        e.ExpenseCategory.Value.MaxValue = e.ExpenseCategory.Value.TotalMaxValue - total;
                    if (e.ExpenseCategory.Value.MaxValue < lower)
                        e.ExpenseCategory.Value.MaxValue = lower;
                }
                // A maximum that ends at zero, as in the non-fixed example above, means the
                // category has no maximum.
                e.HasMaxValue = e.ExpenseCategory.Value.MaxValue != 0;
            }
            e.IsForeignCurrency = e.Currency?.Value != null && e.Currency.Value.CurrencyCode != AppSettingsManager.Current.AppCurrency;
            // In the app currency there is no foreign amount, so any earlier value is cleared.
            if (!e.IsForeignCurrency)
                e.ForeignAmount.Value = 0;
            if (e.AdditionalFields != null)
            {
                foreach (var item in e.AdditionalFields)
                {
                    item.OnAppearEvent += Item_OnAppearEvent;
                    // Fields that finished appearing before the subscription are handled
                    // immediately, so they are not missed.
                    if (item.OnFinishAppear)
                    {
                        Item_OnAppearEvent(item, null);
                    }
                }
            }
        }

        private void Item_OnAppearEvent(object sender, EventArgs e)
        {
            // Appear events are ignored until initial loading completes, and only validatable
            // additional fields get a frame.
            if (ViewModel.InitialComplete == true && sender is AdditionalFieldValidatableObject item)
            {
                var frame = new Frame()
                {
                    Margin = new Thickness(0, 10, 0, 5),
                    CornerRadius = 4,
                    Padding = new Thickness(10),
                    BackgroundColor = Color.FromHex("#efefef"),
                    Content = item.GetLayoutBackgroundColor()
                };
                AdditionalFields.Children.Add(frame);
                AddLayout(item);
            }
        }
        #endregion
    }
}
