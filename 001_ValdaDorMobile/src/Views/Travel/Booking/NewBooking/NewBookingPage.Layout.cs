using ValdaDor.Mobile.Platform.Controls;
using ValdaDor.Mobile.Platform.Converters.Steps;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Views.Travel.Booking.NewBooking
{
    /// <summary>
    /// Lays out the new booking from the pieces that build it in code: the travellers step
    /// (NewBookingPage.Steps.cs, names from NewBookingPage.TravellerTemplate.cs), the business unit
    /// step, the cost centres step (NewBookingPage.CostCenterAllocationTemplate.cs), and the booking
    /// type cards (NewBookingPage.BookingTypeStep.cs), whose tap adds a flight, hotel, car or
    /// transfer to the booking.
    /// </summary>
    public partial class NewBookingPage
    {
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary
            {
                { "CartStepStatusColourValueConverter", new CartStepStatusColourValueConverter() },
                { "TypeStepStatusColourValueConverter", new TypeStepStatusColourValueConverter() }
            };
            ApplyPageStateBindings();

            var stepOne = (CartStepView)CreateStepOneView();
            var completedView = (StackLayout)((StackLayout)stepOne.Content).Children[0];
            BindableLayout.SetItemTemplate(completedView.Children[1], CreateTravellerTemplate());

            var stepTwo = (CartStepView)CreateStepTwoHeader();
            stepTwo.Content = CreatePickedValue("BusinessUnit.Value.DisplayValue", "SelectBusinessUnitClickCommand");

            var stepThree = new CartStepView();
            stepThree.SetBinding(CartStepView.TitleProperty, "StepThree.Title");
            var costCenters = CreatePickedValue("StepThree.Description", "SelectCostCentersClickCommand");
            var costCenterList = new StackLayout();
            costCenterList.SetBinding(BindableLayout.ItemsSourceProperty, "CostCenters.Value");
            BindableLayout.SetItemTemplate(costCenterList, CreateCostCenterAllocationTemplate());
            costCenters.Children.Add(costCenterList);
            stepThree.Content = costCenters;

            var sectors = new FlexLayout { Wrap = FlexWrap.Wrap };
            sectors.SetBinding(BindableLayout.ItemsSourceProperty, "Sectors");
            BindableLayout.SetItemTemplate(sectors, CreateBookingTypeStepTemplate());

            Content = new ScrollView { Content = new StackLayout { Children = { stepOne, stepTwo, stepThree, sectors } } };
        }

        /// <summary>
        /// A value the user picks: its text, and a tap that opens the picker.
        /// </summary>
        private static StackLayout CreatePickedValue(string textPath, string commandPath)
        {
            var value = new Label();
            value.SetBinding(Label.TextProperty, textPath);
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            var layout = new StackLayout { Children = { value } };
            layout.GestureRecognizers.Add(tap);
            return layout;
        }
    }
}
