/*
 * Wires the receipt detail form's input layouts to the view model using string binding paths.
 * Field bindings attach each input's value, error, hint and helper text to matching view model
 * properties. The Form of payment, Supplier name and Supplier name's inputs also get a validation
 * command that runs when the input loses focus. FirstErrorConverter reduces an error list to a
 * single message for display.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Prism.Navigation;
using Prism.Services;
using Syncfusion.XForms.TextInputLayout;
using ValdaDor.Mobile.Abstractions.Services;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Extensions;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachment;
using ValdaDor.Mobile.Platform.Models.DataModels.Category;
using ValdaDor.Mobile.Platform.Models.DataModels.Payment;
using ValdaDor.Mobile.Platform.Services.Dialog;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Receipts;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Receipts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReceiptDetailPage : ValdaDorPageBase<ReceiptDetailViewModel>
    {
        public ReceiptDetailPage(INavigationService navigationService, IDialogService dialogService, IMessagingService messagingService) : base(navigationService, dialogService, messagingService)
        {
            // The named controls used by both binding methods are created here, so this call must
            // come before them.
            InitializeComponent();

            ApplyPageAndPaymentBindings();
            ApplyFieldBindings();
        }

        private void ApplyFieldBindings()
        {
            // Form of payment
            FormOfPayment.InputView.SetBinding(Entry.TextProperty, "FormOfPayment.Value.DisplayValue", BindingMode.TwoWay);
            // Validation is triggered when the entry loses focus, not on every keystroke.
            FormOfPayment.InputView.Behaviors.Add(CreateValidationBehavior("FormOfPayment.ValidationCommand"));

            // Supplier, only shown when the selected expense category asks for it
            SupplierName.SetBinding(IsVisibleProperty, "ExpenseCategory.Value.ShowSupplier");
            // Only the first error message is shown, while HasErrors separately switches the
            // layout into its error state.
            SupplierName.SetBinding(SfTextInputLayout.ErrorTextProperty, new Binding("SupplierName.Errors", converter: new FirstErrorConverter()));
            SupplierName.SetBinding(SfTextInputLayout.HasErrorProperty, "SupplierName.HasErrors");
            SupplierName.SetBinding(SfTextInputLayout.HelperTextProperty, "SupplierName.Instructions");
            SupplierName.SetBinding(SfTextInputLayout.HintProperty, "SupplierName.Placeholder");
            // TwoWay sends typed text back into SupplierName.Value.
            SupplierName.InputView.SetBinding(Entry.TextProperty, "SupplierName.Value", BindingMode.TwoWay);
            SupplierName.InputView.Behaviors.Add(CreateValidationBehavior("SupplierName.ValidationCommand"));

            // Reason
            Reason.SetBinding(SfTextInputLayout.ErrorTextProperty, new Binding("Reason.Errors", converter: new FirstErrorConverter()));
            Reason.SetBinding(SfTextInputLayout.HasErrorProperty, "Reason.HasErrors");
        }

        /// <summary>
        /// A new behavior is built per call, and its Command path is resolved through binding
        /// rather than fixed at creation.
        /// </summary>
        private static EventToCommandBehavior CreateValidationBehavior(string commandPath)
        {
            var behavior = new EventToCommandBehavior { EventName = nameof(VisualElement.Unfocused) };
            behavior.SetBinding(EventToCommandBehavior.CommandProperty, commandPath);
            return behavior;
        }

        private sealed class FirstErrorConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
                => (value as List<string>)?.FirstOrDefault();

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
                => Binding.DoNothing;
        }
    }
}
