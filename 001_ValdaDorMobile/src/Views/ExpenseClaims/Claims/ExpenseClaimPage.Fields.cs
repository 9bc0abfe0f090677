/*
 * Builds in code the claim line section of the expense claim page and keeps the parts it needs
 * later in fields. CreateClaimLineSection assigns SupplierName, Reason and InvoiceNumber before
 * calling BindClaimDetailFields, and assigns Quantity and Rate before BindClaimAmountFields. The
 * other parts come from static helpers that bind by path against the page's binding context:
 * validatable fields through their Value, Placeholder, HasErrors and Errors[0], dialog-picked
 * values, switches and buttons. Several parts show or hide on view model flags, such as
 * IsForeignCurrency and the receipt switches.
 */
using Syncfusion.SfNumericTextBox.XForms;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.TextInputLayout;
using ValdaDor.Mobile.Controls.Attachment;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Claims
{
    /// <summary>
    /// The named fields of the code build in ExpenseClaimPage.Layout.cs and the rest of the claim
    /// line below its category: the payment section of
    /// ExpenseClaimPage.SpecialInstructionAndPayment.cs, the fields that
    /// ExpenseClaimPage.ClaimDetailFields.cs and ExpenseClaimPage.ClaimAmountFields.cs bind, and
    /// those no piece lays out (slip date, currency and amounts, receipts, no-receipt and duplicate
    /// reasons, save and delete).
    /// </summary>
    public partial class ExpenseClaimPage : ValdaDorPageBase<ExpenseClaimViewModel>
    {
        private ExpenseClaimPage ExpenseEditPage;
        private SfTextInputLayout ExpenseCategory;
        private StackLayout SpecialInstructions;
        private ScrollView PageScrollView;
        private SfTextInputLayout FormOfPayment;
        /// <summary>
        /// This field and the ones below are assigned in CreateClaimLineSection and stay null until
        /// it runs.
        /// </summary>
        private SfTextInputLayout SupplierName;
        private SfTextInputLayout Reason;
        private SfTextInputLayout InvoiceNumber;
        private SfTextInputLayout Quantity;
        private SfTextInputLayout Rate;
        private SfTextInputLayout ForeignAmount;
        private SfTextInputLayout LocalAmount;
        private Label MaxValueError;
        /// <summary>
        /// Keeps the duplicate-receipt switch and its reason field together as one named unit.
        /// </summary>
        private StackLayout HasDuplicateReceipt;
        private StackLayout Attachments;

        private View CreateClaimLineSection()
        {
            // These start as bare entries with no bindings set at this point.
            SupplierName = new SfTextInputLayout { InputView = new Entry() };
            Reason = new SfTextInputLayout { InputView = new Entry() };
            InvoiceNumber = new SfTextInputLayout { InputView = new Entry() };
            BindClaimDetailFields();
            // ExpenseClaimPage.ClaimDetailFields.cs leaves the supplier's hint to the field's layout,
            // as ExpenseClaimPage.4.xaml.cs binds it.
            SupplierName.SetBinding(SfTextInputLayout.HintProperty, "SupplierName.Placeholder");
            // Quantity and Rate take numeric text boxes instead of plain entries.
            Quantity = new SfTextInputLayout { InputView = new SfNumericTextBox() };
            Rate = new SfTextInputLayout { InputView = new SfNumericTextBox() };
            BindClaimAmountFields();

            // For example, CreateValueField("ForeignAmount", Numeric) binds the entry to
            // ForeignAmount.Value, the hint to ForeignAmount.Placeholder and the error to
            // ForeignAmount.Errors[0]. The field shows only while IsForeignCurrency is true;
            // LocalAmount has no visibility binding.
            ForeignAmount = CreateValueField(nameof(ExpenseClaimViewModel.ForeignAmount), Keyboard.Numeric);
            ForeignAmount.SetBinding(IsVisibleProperty, nameof(ExpenseClaimViewModel.IsForeignCurrency));
            LocalAmount = CreateValueField(nameof(ExpenseClaimViewModel.LocalAmount), Keyboard.Numeric);
            // The message text is fixed, not bound. Only its visibility follows HasMaxValueError.
            MaxValueError = new Label { Text = "The amount is above the allowed maximum", TextColor = Color.Red };
            MaxValueError.SetBinding(IsVisibleProperty, nameof(ExpenseClaimViewModel.HasMaxValueError));

            // Each reason field is bound to the same path as its switch, so turning a switch on
            // shows its reason field and turning it off hides it.
            var noReceiptReason = CreateValueField(nameof(ExpenseClaimViewModel.NoReceiptReason), Keyboard.Text);
            noReceiptReason.SetBinding(IsVisibleProperty, "HasNoReceipt.Value");
            var duplicateReason = CreateValueField(nameof(ExpenseClaimViewModel.DuplicateReceiptReason), Keyboard.Text);
            duplicateReason.SetBinding(IsVisibleProperty, "IsDuplicateReceipt.Value");
            HasDuplicateReceipt = new StackLayout { Children = { CreateSwitch("Duplicate receipt", "IsDuplicateReceipt.Value"), duplicateReason } };

            // Each receipt of the line shows in the attachment control; a tap opens the attachment menu
            // (take a photo, pick a document or a receipt, view or remove).
            Attachments = new StackLayout();
            Attachments.SetBinding(BindableLayout.ItemsSourceProperty, "AttachmentsList");
            // Each attachment item gets a new AttachmentCarouselControl whose binding context is
            // that item.
            BindableLayout.SetItemTemplate(Attachments, new DataTemplate(() => new AttachmentCarouselControl()));
            // The tap sits on the whole list, not on an item, so the command gets no parameter.
            var attachmentTap = new TapGestureRecognizer();
            attachmentTap.SetBinding(TapGestureRecognizer.CommandProperty, "FullAttachmentMenuClickCommand");
            Attachments.GestureRecognizers.Add(attachmentTap);

            // The save caption comes from SaveButtonText. Delete has fixed text and shows only
            // while IsDeleteVisible is true. Cost Centres has no visibility binding.
            var saveButton = CreateButton(nameof(ExpenseClaimViewModel.SaveItemClickCommand));
            saveButton.SetBinding(SfButton.TextProperty, nameof(ExpenseClaimViewModel.SaveButtonText));
            var deleteButton = CreateButton(nameof(ExpenseClaimViewModel.DeleteItemClickCommand));
            deleteButton.Text = "Delete Item";
            deleteButton.SetBinding(IsVisibleProperty, nameof(ExpenseClaimViewModel.IsDeleteVisible));
            var costCentersButton = CreateButton(nameof(ExpenseClaimViewModel.SelectCostCentersClickCommand));
            costCentersButton.Text = "Cost Centres";

            // The order of the children is their order on screen, top to bottom.
            return new StackLayout
            {
                Children =
                {
                    CreateSpecialInstructionAndPaymentSection(), SupplierName, Reason, InvoiceNumber,
                    CreatePickedValue(nameof(ExpenseClaimViewModel.SlipDate), "SlipDate.Value", nameof(ExpenseClaimViewModel.SelectSlipDateClickCommand)),
                    CreatePickedValue(nameof(ExpenseClaimViewModel.Currency), "Currency.Value.DisplayValue", nameof(ExpenseClaimViewModel.SelectExchangeRateClickCommand)),
                    Quantity, Rate, ForeignAmount, LocalAmount, MaxValueError,
                    CreateSwitch("Has No Receipt", "HasNoReceipt.Value"), noReceiptReason, HasDuplicateReceipt, Attachments,
                    saveButton, deleteButton, costCentersButton
                }
            };
        }

        // A field whose entry edits the value of a validatable property, with its hint and first error.
        private static SfTextInputLayout CreateValueField(string property, Keyboard keyboard)
        {
            // Entry.Text binds TwoWay by default, so edits are written back to the property's
            // Value.
            var entry = new Entry { Keyboard = keyboard };
            entry.SetBinding(Entry.TextProperty, property + ".Value");
            var field = new SfTextInputLayout { InputView = entry };
            field.SetBinding(SfTextInputLayout.HintProperty, property + ".Placeholder");
            field.SetBinding(SfTextInputLayout.HasErrorProperty, property + ".HasErrors");
            field.SetBinding(SfTextInputLayout.ErrorTextProperty, property + ".Errors[0]");
            // Every value field turns off together once IsClaimEditable is false.
            field.SetBinding(IsEnabledProperty, nameof(ExpenseClaimViewModel.IsClaimEditable));
            return field;
        }

        // A value picked in a dialog: its hint, the shown value and a tap that opens the picker.
        private static View CreatePickedValue(string property, string valuePath, string command)
        {
            // Only labels are used, so nothing here is edited in place. The error label is hidden
            // unless HasErrors is true. Unlike value fields, there is no IsEnabled binding, so the
            // tap works even when the claim is not editable.
            var hint = new Label();
            hint.SetBinding(Label.TextProperty, property + ".Placeholder");
            var value = new Label();
            value.SetBinding(Label.TextProperty, valuePath);
            var error = new Label { TextColor = Color.Red };
            error.SetBinding(Label.TextProperty, property + ".Errors[0]");
            error.SetBinding(IsVisibleProperty, property + ".HasErrors");
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, command);
            var layout = new StackLayout { Children = { hint, value, error } };
            layout.GestureRecognizers.Add(tap);
            return layout;
        }

        /// <summary>
        /// The caption is fixed text. IsToggled binds TwoWay by default, so flipping the switch
        /// writes back to the given path.
        /// </summary>
        private static View CreateSwitch(string text, string path)
        {
            var toggle = new Switch();
            toggle.SetBinding(Switch.IsToggledProperty, path);
            return new StackLayout { Orientation = StackOrientation.Horizontal, Children = { new Label { Text = text }, toggle } };
        }

        /// <summary>
        /// Only the command is bound here; each caller sets or binds the button's text itself.
        /// </summary>
        private static SfButton CreateButton(string command)
        {
            var button = new SfButton();
            button.SetBinding(SfButton.CommandProperty, command);
            return button;
        }
    }
}
