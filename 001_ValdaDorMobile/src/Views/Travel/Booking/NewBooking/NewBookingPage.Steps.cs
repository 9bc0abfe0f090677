/*
 * Builds the booking page's step cards in code and binds them, by string path, to the page's view
 * model. Page-level display flags are bound by name. Step one is a CartStepView whose content
 * stacks a completed branch over an open branch. Step two gets only a bound title. Every path
 * resolves against the binding context the page and its children inherit.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Controls;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Travel.Booking.NewBooking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewBookingPage : ValdaDorPageBase<NewBookingViewModel>
    {
        /// <summary>
        /// Each string path names a view-model property. Paths are not checked at compile time, so
        /// a renamed property leaves the page property at its default instead of failing the build.
        /// </summary>
        private void ApplyPageStateBindings()
        {
            SetBinding(PageTitleProperty, "PageTitle");
            SetBinding(HasBackButtonProperty, "HasBackButton");
            SetBinding(HasNavigationBarProperty, "HasNavigationBar");
            SetBinding(IsLoadingVisibleProperty, "IsLoadingVisible");
            SetBinding(IsNoContentVisibleProperty, "IsNoContentVisible");
            SetBinding(IsContentVisibleProperty, "IsContentVisible");
        }

        private View CreateStepOneView()
        {
            var stepOne = new CartStepView();
            stepOne.SetBinding(CartStepView.TitleProperty, "StepOne.Title");
            stepOne.SetBinding(CartStepView.DescriptionProperty, "StepOne.Description");
            stepOne.SetBinding(CartStepView.ShowCompletedViewProperty, "StepOne.ShowCompletedView");
            stepOne.SetBinding(CartStepView.IsLockedProperty, "StepOne.IsLocked");
            stepOne.SetBinding(CartStepView.ShowOpenViewProperty, "StepOne.ShowOpenView");
            stepOne.SetBinding(CartStepView.StatusProperty, "StepOne.Status");
            stepOne.SetBinding(CartStepView.StepNumberProperty, "StepOne.StepNumber");

            // The completed branch is tappable as a whole, and the traveller list carries its own
            // tap. Both taps and the two buttons in the open branch run
            // SelectTravellersClickCommand, so every entry point in step one leads to the same
            // command.
            var completedView = new StackLayout();
            var completedTap = new TapGestureRecognizer();
            completedTap.SetBinding(TapGestureRecognizer.CommandProperty, "SelectTravellersClickCommand");
            completedView.GestureRecognizers.Add(completedTap);

            var selectTravellersButton = new Button();
            selectTravellersButton.SetBinding(Button.CommandProperty, "SelectTravellersClickCommand");

            var travellersList = new StackLayout();
            // BindableLayout creates one child of this stack for each item in Travellers.Value.
            travellersList.SetBinding(BindableLayout.ItemsSourceProperty, "Travellers.Value");
            var travellersTap = new TapGestureRecognizer();
            travellersTap.SetBinding(TapGestureRecognizer.CommandProperty, "SelectTravellersClickCommand");
            travellersList.GestureRecognizers.Add(travellersTap);

            var openStatus = new CartStepStatusView();
            // The open and completed status views state OneWay explicitly, while the footer status
            // below relies on the property's default binding mode.
            openStatus.SetBinding(CartStepStatusView.StatusProperty, "StepOne.Status", BindingMode.OneWay);

            var completedStatus = new CartStepStatusView();
            completedStatus.SetBinding(CartStepStatusView.StatusProperty, "StepOne.Status", BindingMode.OneWay);

            var footerStatus = new CartStepStatusView();
            footerStatus.SetBinding(CartStepStatusView.StatusProperty, "StepOne.Status");

            var continueButton = new Button();
            continueButton.SetBinding(Button.CommandProperty, "SelectTravellersClickCommand");

            completedView.Children.Add(completedStatus);
            completedView.Children.Add(travellersList);

            var openView = new StackLayout();
            openView.Children.Add(openStatus);
            openView.Children.Add(selectTravellersButton);
            openView.Children.Add(footerStatus);
            openView.Children.Add(continueButton);

            // Both branches are added to the content together, and this code binds no visibility
            // on either one.
            var content = new StackLayout();
            content.Children.Add(completedView);
            content.Children.Add(openView);
            stepOne.Content = content;

            return stepOne;
        }

        private View CreateStepTwoHeader()
        {
            // Step two receives only its title binding here, with no content attached.
            var stepTwo = new CartStepView();
            stepTwo.SetBinding(CartStepView.TitleProperty, "StepTwo.Title");
            return stepTwo;
        }
    }
}
