/*
 * Builds the credit card detail page in code, binding its controls to view model properties by
 * name. InitializeComponent takes the stack from BuildDetailLayout, which binds the page title,
 * navigation and visibility flags and adds a radio group plus alias and number fields. It then
 * appends expiry, holder, a default toggle and two action buttons, and wraps the stack with
 * ProfileForm.Page. CreateValidatableField builds each text field as error list, instructions and
 * entry under one view model path. IsEditingEnabled gates the radio group, each entry and the save
 * button's visibility.
 */
using System.CodeDom.Compiler;
using Xamarin.Forms.Xaml;
using ValdaDor.Mobile.Platform.ViewModels.Profile;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using ValdaDor.Mobile.Platform.Helpers;
using Xamarin.CommunityToolkit.Behaviors;
using ValdaDor.Mobile.Services;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.CreditCard;

namespace ValdaDor.Mobile.Views.Profile.CreditCard
{
    public partial class CreditCardDetailPage : ValdaDorPageBase<CreditCardDetailViewModel>
    {
        private SfRadioGroup LinkToCompany;

        private void InitializeComponent()
        {
            var layout = (StackLayout)BuildDetailLayout();
            layout.Children.Add(CreateValidatableField(nameof(CreditCardDetailViewModel.FullExpiryDate)));
            layout.Children.Add(CreateValidatableField(nameof(CreditCardDetailViewModel.HolderName)));
            layout.Children.Add(ProfileForm.Toggle("Default", nameof(CreditCardDetailViewModel.IsDefault)));
            var save = ProfileForm.Action("Save Credit Card", nameof(CreditCardDetailViewModel.SaveCreditCardClickCommand));
            save.SetBinding(IsVisibleProperty, nameof(CreditCardDetailViewModel.IsEditingEnabled));
            var status = ProfileForm.Action(null, nameof(CreditCardDetailViewModel.ChangeCreditCardStatusClickCommand));
            status.SetBinding(Button.TextProperty, nameof(CreditCardDetailViewModel.StatusButtonText));
            status.SetBinding(IsVisibleProperty, nameof(CreditCardDetailViewModel.IsStatusButtonVisible));
            layout.Children.Add(save);
            layout.Children.Add(status);
            Content = ProfileForm.Page(layout);
        }

        private View BuildDetailLayout()
        {
            // These bindings have no Source, so they resolve against the page's BindingContext.
            SetBinding(PageTitleProperty, new Binding(nameof(CreditCardDetailViewModel.PageTitle)));
            SetBinding(HasBackButtonProperty, new Binding(nameof(CreditCardDetailViewModel.HasBackButton)));
            SetBinding(HasNavigationBarProperty, new Binding(nameof(CreditCardDetailViewModel.HasNavigationBar)));
            SetBinding(IsLoadingVisibleProperty, new Binding(nameof(CreditCardDetailViewModel.IsLoadingVisible)));
            SetBinding(IsNoContentVisibleProperty, new Binding(nameof(CreditCardDetailViewModel.IsNoContentVisible)));
            SetBinding(IsContentVisibleProperty, new Binding(nameof(CreditCardDetailViewModel.IsContentVisible)));

            LinkToCompany = new SfRadioGroup();
            LinkToCompany.SetBinding(IsEnabledProperty, new Binding(nameof(CreditCardDetailViewModel.IsEditingEnabled)));

            return new StackLayout
            {
                Children =
                {
                    LinkToCompany,
                    CreateValidatableField(nameof(CreditCardDetailViewModel.Alias)),
                    CreateValidatableField(nameof(CreditCardDetailViewModel.Number))
                }
            };
        }

        private View CreateValidatableField(string fieldPath)
        {
            var errors = new StackLayout();
            BindableLayout.SetItemTemplate(errors, new DataTemplate(() =>
            {
                var errorLabel = new Label();
                // The "." path binds each label to the item itself, so every error string shows as
                // its own label.
                errorLabel.SetBinding(Label.TextProperty, ".");
                return errorLabel;
            }));
            // For fieldPath "Number" this binds to Number.Errors; the field object must expose
            // Errors, HasErrors, Instructions, Placeholder, Value and ValidationCommand.
            errors.SetBinding(BindableLayout.ItemsSourceProperty, new Binding($"{fieldPath}.Errors"));
            errors.SetBinding(IsVisibleProperty, new Binding($"{fieldPath}.HasErrors"));

            var instructions = new Label();
            instructions.SetBinding(Label.TextProperty, new Binding($"{fieldPath}.Instructions"));

            var entry = new Entry();
            entry.SetBinding(Entry.PlaceholderProperty, new Binding($"{fieldPath}.Placeholder"));
            entry.SetBinding(IsEnabledProperty, new Binding(nameof(CreditCardDetailViewModel.IsEditingEnabled)));
            // TwoWay writes typed text back into Value, while validation runs only on Unfocused,
            // not per keystroke.
            entry.SetBinding(Entry.TextProperty, new Binding($"{fieldPath}.Value", BindingMode.TwoWay));

            var validation = new EventToCommandBehavior { EventName = nameof(Entry.Unfocused) };
            validation.SetBinding(EventToCommandBehavior.CommandProperty, new Binding($"{fieldPath}.ValidationCommand"));
            entry.Behaviors.Add(validation);

            return new StackLayout
            {
                Children = { errors, instructions, entry }
            };
        }
    }
}
