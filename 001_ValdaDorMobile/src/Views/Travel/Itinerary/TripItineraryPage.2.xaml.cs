/*
 * Drives the trip itinerary screen. When the binding context is set, it configures the view
 * model's navigation bar, title and refresh command, and recolours the trip status. It also
 * handles two button events: one pushes a resolved user-management view, and one shows an action
 * sheet whose choice is matched against several trip actions. Those actions export the trip,
 * submit it and report the result in a popup, or write the trip's services and users back into the
 * shared cart container before navigating to the dashboard. Failures are logged or written to
 * debug output, not rethrown.
 */
using System;
using System.Diagnostics;
using System.Linq;
using ValdaDor.Mobile.Platform.Extensions;
using ValdaDor.Mobile.Platform.Core.Log;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Itinerary;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ValdaDor.Mobile.Platform;
using System.Collections.Generic;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartType;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartItemType;
using Xamarin.Essentials;
using System.IO;
using Xamarin.CommunityToolkit.Extensions;
using ValdaDor.Mobile.Platform.Models.Enums.StatusTypes;
using ValdaDor.Mobile.Platform.Models.DataModels.Comments;
using Syncfusion.XForms.Buttons;
using ValdaDor.Mobile.Abstractions.ObjectModelClasses;
using ValdaDor.Mobile.Platform.Abstractions.ObjectModelClasses;
using ValdaDor.Mobile.Views.Global.SuccessPopup;
using ValdaDor.Mobile.Services.NetworkResults;
using ValdaDor.Mobile.Services;
using ValdaDor.Mobile.Models;
using ValdaDor.Mobile.Platform.Base.View;

namespace ValdaDor.Mobile.Views.Travel.Itinerary
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TripItineraryPage : ValdaDorPageBase<TripItineraryViewModel>
    {
        protected override void OnBindingContextChanged()
        {
            // The view model is wrapped in an anonymous object and checked under its own name,
            // because every access below dereferences ViewModel with no further null handling.
            new { viewModel = ViewModel }.AssertNotNull(nameof(ViewModel));

            ViewModel!.HasBackButton = true;
            ViewModel!.HasNavigationBar = true;

            ViewModel.PageTitle = "Trip Itinerary";

            // Prepare Event for Itinerary
            ViewModel.RefreshTripClickCommand = new Prism.Commands.DelegateCommand(async () => await ViewModel.LoadDataAsync());

            // Matching is on the exact description text, so any other value (for example "OPEN",
            // or a different casing) leaves the status colour as it already was.
            switch (ViewModel.Trip.Status.Description)
            {
                case "OPEN":
                    {
                        //Use defualt Colour
                    }
                    break;

                case "AWAITING PENDING APPROVAL":
                    {
                        ViewModel.Trip.Status.Colour = "#72b6f6";
                    }
                    break;

                case "PENDING APPROVAL":
                    {
                        ViewModel.Trip.Status.Colour = "#72b6f6";
                    }
                    break;

                case "PARTIALLY APPROVED":
                    {
                        // The description is rewritten as well as the colour. If this method ran
                        // again, "PARTIAL APPROVED" would match no case, so the colour already
                        // assigned would simply remain.
                        ViewModel.Trip.Status.Description = "PARTIAL APPROVED";
                        ViewModel.Trip.Status.Colour = "#00b300";
                    }
                    break;

                case "FINAL APPROVED":
                    {
                        ViewModel.Trip.Status.Colour = "#00b300";
                    }
                    break;

                case "DECLINE":
                    {
                        ViewModel.Trip.Status.Colour = "#ed2d44";
                    }
                    break;

                case "ERROR":
                    {
                        ViewModel.Trip.Status.Colour = "#ed2d44";
                    }
                    break;
            }

            // The export branches in TripActions_Clicked set this back to false before they
            // export.
            ViewModel.IsLoadingVisible = true;
        }

        public TripItineraryPage()
        {
            // Assigning BindingContext before InitializeComponent raises OnBindingContextChanged
            // when the value changes. That way the title, commands and status colour exist before
            // the XAML bindings are created.
            BindingContext = ViewModel;
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Event handlers must return void, so this handler is async void and catches everything
        /// itself. Any exception is only written to debug output.
        /// </summary>
        private async void AddNewUserTripClickCommand_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                var manageUsersPage = App.Resolve<ITravelBookerUsersView>();
                var manageUsersViewModel = manageUsersPage.ViewModel;
                // The resolved view is cast with "as", so a resolved object that is not a Page
                // reaches PushAsync as null and ends in the catch below.
                await Navigation.PushAsync(manageUsersPage as Page);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }
        }

        private async void TripActions_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                // The returned value is the text of the pressed button. "Cancel" or a dismissed
                // sheet matches no case below, so nothing happens.
                string asyncSelection = await DisplayActionSheet("Select an Action Below", "Cancel", null, "Save Locally");
                switch (asyncSelection)
                {
                    case "Save Locally":
                        {
                            ViewModel.IsLoadingVisible = false;
                            await ViewModel.ExportLocally();
                            break;
                        }
                    case "Save and Email":
                        {
                            ViewModel.IsLoadingVisible = false;

                            // Only the first string in the list is opened as a file through the
                            // platform launcher, and a null or empty result skips the launch.
                            IReadOnlyList<string> bytesEmail = await ViewModel.ExportEmail();

                            if (bytesEmail != null && bytesEmail.Any())
                                await Launcher.OpenAsync(new OpenFileRequest { File = new ReadOnlyFile(bytesEmail.FirstOrDefault()) });

                            break;
                        }
                    case "Submit Trip":
                        {
                            // The popup is shown before the submission is awaited. Its content is
                            // filled in only after the response arrives.
                            var popup = new TripItinerarySuccessPopup();
                            var app = (App)Xamarin.Forms.Application.Current!;
                            app.EnablePopupInteractions();
                            Navigation.ShowPopup(popup);
                            // ShowView is discarded rather than awaited, so the submission below
                            // starts while the popup is still animating in.
                            _= popup.ShowView().ConfigureAwait(false);
                            // Execute Trip Submission.
                            ValdaDorServicesNetworkResult<ServiceResponse<string>> response = await ViewModel.TripSubmit();
                            // Line breaks are stripped, not replaced with spaces. For example,
                            // "Trip saved\r\nRef 12" becomes "Trip savedRef 12". The chain assumes
                            // Response and MessageResults are present even when the call failed,
                            // and a null there ends in the catch block.
                            string tripResponseValue = response.Response.MessageResults.ResultValue.Replace("\r\n", "");
                            // Set Trip Submission Data.
                            if (response.Success)
                            {
                                popup.ResultTitle.Text = "Success";
                                popup.ResultIcon.FontImageSourceGlyph = "\uf058";
                                popup.ResultIcon.FontImageSourceColor = "#00B300";

                                popup.ResultHeader.Text = "Your trip was submitted successfully.";
                                popup.ResultHeader.TextColor = "#000000";

                                popup.ResultLabel.Text = "Response Message: " + "\n" + tripResponseValue;
                                popup.ResultLabel.TextColor = "#000000";

                                popup.ResultButton.Text = "Ok";
                                popup.ResultButton.BackgroundColor = Color.FromHex("#00B300");
                                popup.ResultButton.TextColor = Color.FromHex("#000000");
                            }
                            else
                            {
                                popup.ResultTitle.Text = "Error";
                                popup.ResultIcon.FontImageSourceGlyph = "\uf057";
                                popup.ResultIcon.FontImageSourceColor = "#ff0000";

                                popup.ResultHeader.Text = "Your trip failed to submit. Please try again.";
                                popup.ResultHeader.TextColor = "#ff0000";

                                popup.ResultLabel.Text = tripResponseValue;
                                popup.ResultLabel.TextColor = "#000000";

                                popup.ResultButton.Text = "Ok";
                                popup.ResultButton.BackgroundColor = Color.FromHex("#ff0000");
                                popup.ResultButton.TextColor = Color.FromHex("#000000");
                            }

                            SfButton resultButton = popup.ResultButton;
                            // The handler is attached after the popup content is set, and it hands
                            // the submission's success flag to CloseView when the button is
                            // pressed.
                            resultButton.Clicked += async (s, ev) => await popup.CloseView(response.Success);

                            break;
                        }
                    case "Save Trip":
                        {
                            var views = Navigation.NavigationStack;
                            ITravelCart cart = ViewModel.Trip;

                            // The copy keeps the trip's services, users, identifiers, status and
                            // people, but it gets new empty cost, admin fee, distance and details
                            // objects, TravelService.Select, a null and an empty string.
                            // Afterwards only its Reference is read.
                            ITravelCart newCart =
                               new TravelCart(cart.TravelServices,
                                        cart.TravelUsers,
                                        cart.ReasonForTravel,
                                        new CartItemCost(),
                                        new CartItemAdminFee(),
                                        new DistanceMeasurement(),
                                        new TripDetails(),
                                        TravelService.Select,
                                        cart.CartId,
                                        cart.TripType,
                                        null,
                                        cart.Status,
                                        cart.Advance,
                                        cart.ClientInformation,
                                        string.Empty,
                                        cart.Name,
                                        cart.DateCreated,
                                        cart.DateModified,
                                        cart.Manager,
                                        cart.SubmittedBy);

                            newCart.Reference = cart.Reference;

                            ICartContainer<ITravelCart, ITravelCartItem, IAttachmentTravel> CartState = App.Resolve<ICartContainer<ITravelCart, ITravelCartItem, IAttachmentTravel>>();

                            // When the container holds no carts, the matching below is skipped and
                            // the trip is only set as current.
                            int observableCount = CartState.Carts.Count();

                            if (observableCount > 0)
                            {
                                var carts = CartState.Carts;
                                var current = CartState.Current;
                                var cartList = CartState.Carts.ToList();

                                var count = 0;

                                // Counts container carts that share the trip's reference. For
                                // example, references A, B, A with a trip of A give a count of 2.
                                foreach (var cp in cartList)
                                {
                                    if (newCart.Reference == cp.Reference)
                                    {
                                        count++;
                                    }
                                }

                                // means we have one or more items.
                                if (count != 0)
                                {
                                    foreach (var cp in cartList)
                                    {
                                        // Every matching cart gets its services and users replaced
                                        // by the trip's, cleared first so entries are not appended
                                        // twice. In the A, B, A example, both A carts are updated
                                        // and B is untouched.
                                        if (cart.Reference == cp.Reference)
                                        {
                                            cp.TravelServices.Clear();
                                            cp.TravelUsers.Clear();

                                            cp.TravelServices.AddRange(cart.TravelServices);
                                            cp.TravelUsers.AddRange(cart.TravelUsers);
                                        }
                                    }
                                }
                            }

                            // The original trip object becomes the current cart, not the rebuilt
                            // copy.
                            CartState.SetCurrentCart(cart);

                            await ViewModel.NavigationService.NavigateAsync("//dashboard");
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                // The message names the handler and the page's runtime type. The exception is
                // logged and swallowed, so the user sees no error.
                Log.Instance.TrackException(string.Format("Error at {0} within {1}.", "TripActions_Clicked", this.GetType().Name), ex, "TripActions_Clicked");
            }
        }
    }
}
