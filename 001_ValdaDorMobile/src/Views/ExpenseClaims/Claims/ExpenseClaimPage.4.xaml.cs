/*
 * Connects the expense claim page's linked trip, slip date and supplier name controls to the claim
 * view model through bindings. Hints, helper text, enabled state, displayed values and error lists
 * all come from view model properties. Taps on the input grids run view model commands. Validation
 * views receive the fields' validation commands. A single method does all the wiring and must run
 * once the named controls exist.
 */
using Syncfusion.XForms.TextInputLayout;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Features.ESS;
using ValdaDor.Mobile.Platform.Models;
using ValdaDor.Mobile.Platform.Services;
using ValdaDor.Mobile.Platform.Utilities;
using ValdaDor.Mobile.Services;
using ValdaDor.Mobile.Styles.ESS;
using ValdaDor.Mobile.Styles.ESS.Properties;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Claims
{
    public partial class ExpenseClaimPage : ValdaDorPageBase<ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims.ExpenseClaimViewModel>
    {
        #region implementations

        /// <summary>
        /// Each typed SetBinding call turns its lambda into a property path, such as
        /// LinkedTrip.Value.TripReference, and resolves that path against the page's binding
        /// context at runtime. Because of that, these bindings only take effect once the page's
        /// binding context is the claim view model.
        /// </summary>
        void UpdateControlProperties()
        {
            LinkedTripSelectionInput.SetBinding<ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims.ExpenseClaimViewModel>(SfTextInputLayout.HintProperty, x => x.LinkedTrip.Placeholder);
            LinkedTripSelectionInput.SetBinding<ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims.ExpenseClaimViewModel>(SfTextInputLayout.IsEnabledProperty, x => x.IsClaimEditable);
            // Selection runs through the grid's tap command rather than typing into the entry. The
            // command itself decides what a tap does.
            var linkedTripTap = new TapGestureRecognizer();
            linkedTripTap.SetBinding<ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims.ExpenseClaimViewModel>(TapGestureRecognizer.CommandProperty, x => x.SelectLinkedTripClickCommand);
            LinkedTripInputGrid.GestureRecognizers.Add(linkedTripTap);

            // The clear icon's visibility follows the selected trip value. The entry shows that
            // trip's reference text.
            LinkedTripClearIcon.SetBinding<ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims.ExpenseClaimViewModel>(IsVisibleProperty, x => x.LinkedTrip.Value.IsClearVisible);
            LinkedTripSelectionInput.InputView.SetBinding<ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims.ExpenseClaimViewModel>(Entry.TextProperty, x => x.LinkedTrip.Value.TripReference);
            LinkedTripValidation.SetBinding<ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims.ExpenseClaimViewModel>(ValidationExtension.ValidationCommandProperty, x => x.LinkedTrip.ValidationCommand);

            // The error list is fed by the errors collection as a bindable layout source. It is
            // shown only while the field reports errors, so an empty error set hides it.
            SlipDateValidation.SetBinding<ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims.ExpenseClaimViewModel>(BindableLayout.ItemsSourceProperty, x => x.SlipDate.Errors);
            SlipDateValidation.SetBinding<ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims.ExpenseClaimViewModel>(IsVisibleProperty, x => x.SlipDate.HasErrors);
            SlipDateInput.SetBinding<ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims.ExpenseClaimViewModel>(SfTextInputLayout.HelperTextProperty, x => x.SlipDate.Instructions);
            SlipDateInput.SetBinding<ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims.ExpenseClaimViewModel>(SfTextInputLayout.HintProperty, x => x.SlipDate.Placeholder);
            // IsClaimEditable enables or disables this input together with the other inputs bound
            // to it.
            SlipDateInput.SetBinding<ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims.ExpenseClaimViewModel>(SfTextInputLayout.IsEnabledProperty, x => x.IsClaimEditable);

            var slipDateTap = new TapGestureRecognizer();
            slipDateTap.SetBinding<ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims.ExpenseClaimViewModel>(TapGestureRecognizer.CommandProperty, x => x.SelectSlipDateClickCommand);
            SlipDateInputGrid.GestureRecognizers.Add(slipDateTap);
            // The binding is one way, so DateTimeConverter only formats SlipDate.Value for
            // display. Any text in the entry never flows back, and the date changes only through
            // the tap command.
            SlipDateInput.InputView.SetBinding<ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims.ExpenseClaimViewModel>(Entry.TextProperty, x => x.SlipDate.Value, BindingMode.OneWay, new DateTimeConverter());
            SlipDateValidation.SetBinding<ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims.ExpenseClaimViewModel>(ValidationExtension.ValidationCommandProperty, x => x.SlipDate.ValidationCommand);

            SupplierNameValidation.SetBinding<ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims.ExpenseClaimViewModel>(BindableLayout.ItemsSourceProperty, x => x.SupplierName.Errors);
            SupplierNameValidation.SetBinding<ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims.ExpenseClaimViewModel>(IsVisibleProperty, x => x.SupplierName.HasErrors);
            SupplierNameInput.SetBinding<ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims.ExpenseClaimViewModel>(SfTextInputLayout.HelperTextProperty, x => x.SupplierName.Instructions);
            SupplierNameInput.SetBinding<ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims.ExpenseClaimViewModel>(SfTextInputLayout.HintProperty, x => x.SupplierName.Placeholder);
            SupplierNameInput.SetBinding<ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims.ExpenseClaimViewModel>(SfTextInputLayout.IsEnabledProperty, x => x.IsClaimEditable);

            // The ExpenseCategory value's ShowSupplier flag shows or hides the whole supplier
            // block, so the field appears or disappears as the category changes.
            SupplierName.SetBinding<ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims.ExpenseClaimViewModel>(IsVisibleProperty, x => x.ExpenseCategory.Value.ShowSupplier);
        }

        #endregion
    }
}
