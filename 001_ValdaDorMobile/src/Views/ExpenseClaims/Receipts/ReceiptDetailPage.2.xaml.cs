/*
 * Wires the receipt detail page's controls to its view model in code. The page title, navigation
 * bar flags, loading and empty-state visibility, and the scroll view's visibility bind to
 * view-model properties. The expense-category and form-of-payment input layouts bind their error,
 * helper and hint text to per-field objects. Tapping either field runs a view-model selection
 * command, and edits to the category entry run that field's validation command.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Syncfusion.XForms.PopupLayout;
using Syncfusion.XForms.TextInputLayout;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Constants.Resources;
using ValdaDor.Mobile.Platform.Helpers;
using ValdaDor.Mobile.Platform.Services.Resource;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Receipts;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Receipts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views\\ExpenseClaims\\Receipts\\ReceiptDetailPage.xaml")]
    public partial class ReceiptDetailPage : ValdaDorPageBase<ReceiptDetailViewModel>
    {
        public ReceiptDetailPage()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because the named controls it binds are created
            // there.
            ApplyPageAndPaymentBindings();
        }

        private void ApplyPageAndPaymentBindings()
        {
            // These bindings give no source, so they resolve against the page's BindingContext and
            // update once the view model is assigned.
            ExpenseEditPage.SetBinding(TitleProperty, "PageTitle");
            ExpenseEditPage.SetBinding(NavigationPage.HasBackButtonProperty, "HasBackButton");
            ExpenseEditPage.SetBinding(NavigationPage.HasNavigationBarProperty, "HasNavigationBar");
            ExpenseEditPage.SetBinding(IsLoadingVisibleProperty, "IsLoadingVisible");
            ExpenseEditPage.SetBinding(IsNoContentVisibleProperty, "IsNoContentVisible");
            PageScrollView.SetBinding(IsVisibleProperty, "IsContentVisible");

            // The layout shows one error string, so the converter reduces the field's error list
            // to its first message.
            ExpenseCategory.SetBinding(SfTextInputLayout.ErrorTextProperty, new Binding("ExpenseCategory.Errors", converter: new FirstErrorConverter()));
            ExpenseCategory.SetBinding(SfTextInputLayout.HasErrorProperty, "ExpenseCategory.HasErrors");
            ExpenseCategory.SetBinding(SfTextInputLayout.HelperTextProperty, "ExpenseCategory.Instructions");
            ExpenseCategory.SetBinding(SfTextInputLayout.HintProperty, "ExpenseCategory.Placeholder");

            var expenseCategoryTap = new TapGestureRecognizer();
            expenseCategoryTap.SetBinding(TapGestureRecognizer.CommandProperty, "SelectExpenseCategoryClickCommand");
            ExpenseCategory.GestureRecognizers.Add(expenseCategoryTap);

            // Text and validation are bound only when the layout hosts an Entry; with any other
            // input view, both bindings are left off.
            if (ExpenseCategory.InputView is Entry expenseCategoryEntry)
            {
                expenseCategoryEntry.SetBinding(Entry.TextProperty, "ExpenseCategory.Value.DisplayValue");

                // Fires on every TextChanged, so errors are re-evaluated whenever the bound
                // display value changes, including changes made by the view model.
                var expenseCategoryValidation = new EventToCommandBehavior { EventName = "TextChanged" };
                expenseCategoryValidation.SetBinding(EventToCommandBehavior.CommandProperty, "ExpenseCategory.ValidationCommand");
                expenseCategoryEntry.Behaviors.Add(expenseCategoryValidation);
            }

            // Uses the same error, helper and hint binding pattern as the category field.
            FormOfPayment.SetBinding(SfTextInputLayout.ErrorTextProperty, new Binding("FormOfPayment.Errors", converter: new FirstErrorConverter()));
            FormOfPayment.SetBinding(SfTextInputLayout.HasErrorProperty, "FormOfPayment.HasErrors");
            FormOfPayment.SetBinding(SfTextInputLayout.HelperTextProperty, "FormOfPayment.Instructions");
            FormOfPayment.SetBinding(SfTextInputLayout.HintProperty, "FormOfPayment.Placeholder");

            var formOfPaymentTap = new TapGestureRecognizer();
            formOfPaymentTap.SetBinding(TapGestureRecognizer.CommandProperty, "SelectFormOfPaymentClickCommand");
            FormOfPayment.GestureRecognizers.Add(formOfPaymentTap);
        }

        private sealed class FirstErrorConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // For ["Required", "Too long"] this yields "Required"; null, an empty list or a
                // non-string sequence yields null, which clears the error text.
                return (value as IEnumerable<string>)?.FirstOrDefault();
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Only one-way use is supported; a two-way binding would throw here when pushing a
                // value back.
                throw new NotSupportedException();
            }
        }
    }
}
