/*
 * Builds the expense claim page entirely in code, binding each control by property path to the
 * page's binding context. A grid overlays a tab view, an empty-state view and a loading spinner,
 * each shown or hidden by its own flag. The single tab holds a scroll view with, in order, a card
 * reconciliation message, the expense category field, the special-instruction checkbox and the
 * section returned by CreateClaimLineSection. The category field shows its first validation error
 * through a private converter.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Syncfusion.XForms.TabView;
using Syncfusion.XForms.TextInputLayout;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims;
using ValdaDor.Mobile.Platform.Base.View;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Claims
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseClaimPage : ValdaDorPageBase<ExpenseClaimViewModel>
    {
        public ExpenseClaimPage()
        {
            BuildLayout();
        }

        private void BuildLayout()
        {
            ExpenseEditPage = this;
            this.SetBinding(TitleProperty, "PageTitle");
            this.SetBinding(NavigationPage.HasBackButtonProperty, "HasBackButton");
            this.SetBinding(NavigationPage.HasNavigationBarProperty, "HasNavigationBar");

            var loadingIndicator = new ActivityIndicator { IsRunning = true };
            loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsLoadingVisible");

            var noContentView = new StackLayout();
            noContentView.SetBinding(VisualElement.IsVisibleProperty, "IsNoContentVisible");

            var cardReconMessage = new Frame();
            cardReconMessage.SetBinding(VisualElement.IsVisibleProperty, "ShowCardReconMessage");

            var tabView = new SfTabView();
            // TwoWay, so a tab the user picks is written back to SelectedTabIndex as well as read
            // from it.
            tabView.SetBinding(SfTabView.SelectedIndexProperty, "SelectedTabIndex", BindingMode.TwoWay);

            // Read-only because the category is chosen through the tap command added below, not by
            // typing.
            var categoryEntry = new Entry { IsReadOnly = true };
            categoryEntry.SetBinding(Entry.TextProperty, "ExpenseCategory.Value.DisplayValue");
            // TextChanged fires whenever the bound DisplayValue changes, so the validation command
            // runs after each category selection and the error bindings below refresh.
            var categoryValidation = new EventToCommandBehavior { EventName = nameof(Entry.TextChanged) };
            categoryValidation.SetBinding(EventToCommandBehavior.CommandProperty, "ExpenseCategory.ValidationCommand");
            categoryEntry.Behaviors.Add(categoryValidation);

            ExpenseCategory = new SfTextInputLayout { InputView = categoryEntry };
            // The errors list is reduced to one message for display.
            ExpenseCategory.SetBinding(SfTextInputLayout.ErrorTextProperty, "ExpenseCategory.Errors", converter: new FirstErrorConverter());
            ExpenseCategory.SetBinding(SfTextInputLayout.HasErrorProperty, "ExpenseCategory.HasErrors");
            ExpenseCategory.SetBinding(SfTextInputLayout.HelperTextProperty, "ExpenseCategory.Instructions");
            ExpenseCategory.SetBinding(SfTextInputLayout.HintProperty, "ExpenseCategory.Placeholder");
            ExpenseCategory.SetBinding(VisualElement.IsEnabledProperty, "IsCategoryEditable");
            var categoryTap = new TapGestureRecognizer();
            categoryTap.SetBinding(TapGestureRecognizer.CommandProperty, "SelectExpenseCategoryClickCommand");
            ExpenseCategory.GestureRecognizers.Add(categoryTap);

            var acceptCheckBox = new CheckBox();
            // Shown only when the special instruction asks for acceptance.
            acceptCheckBox.SetBinding(VisualElement.IsVisibleProperty, "SpecialInstruction.Value.ShowCheckbox");
            acceptCheckBox.SetBinding(CheckBox.IsCheckedProperty, "SpecialInstruction.Value.Accepted");
            SpecialInstructions = new StackLayout { Children = { acceptCheckBox } };

            PageScrollView = new ScrollView
            {
                Content = new StackLayout { Children = { cardReconMessage, ExpenseCategory, SpecialInstructions, CreateClaimLineSection() } }
            };
            PageScrollView.SetBinding(VisualElement.IsVisibleProperty, "IsContentVisible");

            tabView.Items.Add(new SfTabItem { Content = PageScrollView });

            // With no rows or columns defined, all three children share one cell, and later
            // children draw over earlier ones, so the spinner sits on top of the tabs.
            Content = new Grid { Children = { tabView, noContentView, loadingIndicator } };
        }

        private sealed class FirstErrorConverter : IValueConverter
        {
            /// <summary>
            /// For a list of "Required" and "Too long", this returns "Required". An empty list or
            /// any other value returns null, so no error text is shown.
            /// </summary>
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
                => value is List<string> errors && errors.Count > 0 ? errors[0] : null;

            /// <summary>
            /// Binding.DoNothing leaves the source errors unchanged when the target changes.
            /// </summary>
            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
                => Binding.DoNothing;
        }
    }
}
