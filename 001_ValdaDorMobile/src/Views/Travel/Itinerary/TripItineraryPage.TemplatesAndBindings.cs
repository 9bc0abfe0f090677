/*
 * Holds the cell templates and view-model bindings that the rest of the TripItineraryPage partial
 * class uses to fill its lists and controls. The templates are static instances shared by every
 * page, while each binding property builds a new Binding whose path is the name of a
 * TripItineraryViewModel member.
 */
using Prism.AppModel;
using Prism.Commands;
using Prism.Navigation;
using Syncfusion.ListView.XForms;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Itinerary;
using ValdaDor.Mobile.Services;
using ValdaDor.Mobile.Templates.Travel.Itinerary.Cells;
using ValdaDor.Mobile.Templates.Travel.Itinerary.Cells.TripSectorCells;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Travel.Itinerary
{
    public partial class TripItineraryPage : ValdaDorPageBase<TripItineraryViewModel>
    {
        // Trip sector templates
        internal static readonly DataTemplate AirItemTemplate = new DataTemplate(typeof(AirItemCell));
        /// <summary>
        /// A DataTemplate built from a type creates a new cell of that type for each item it
        /// renders, so one static template can serve all page instances.
        /// </summary>
        internal static readonly DataTemplate ConnectingFlightTemplate = new DataTemplate(typeof(ConnectingFlightCell));
        internal static readonly DataTemplate HotelItemTemplate = new DataTemplate(typeof(HotelItemCell));
        internal static readonly DataTemplate CarItemTemplate = new DataTemplate(typeof(CarItemCell));
        internal static readonly DataTemplate TransferItemTemplate = new DataTemplate(typeof(TransferItemCell));

        // Traveller and document templates
        internal static readonly DataTemplate TravellerInformationTemplate = new DataTemplate(typeof(TravellerInformationCell));
        internal static readonly DataTemplate TripDocumentTemplate = new DataTemplate(typeof(TripDocumentCell));

        // Bindings against the page's view model
        internal static Binding TripBinding => new Binding(nameof(TripItineraryViewModel.Trip));
        /// <summary>
        /// Unlike the static templates, these properties are expression-bodied, so every read
        /// builds a separate Binding and no Binding object is shared between two controls.
        /// </summary>
        internal static Binding TripTravellersBinding => new Binding(nameof(TripItineraryViewModel.TripTravellers));
        internal static Binding ShowTripAttachmentsBinding => new Binding(nameof(TripItineraryViewModel.ShowTripAttachments));
        /// <summary>
        /// The paths come from nameof, so renaming a view model member breaks the build instead of
        /// leaving a binding that silently stops updating at run time.
        /// </summary>
        internal static Binding AddDocumentClickCommandBinding => new Binding(nameof(TripItineraryViewModel.AddDocumentClickCommand));
        internal static Binding IsRefreshingBinding => new Binding(nameof(TripItineraryViewModel.IsRefreshing));
        internal static Binding RefreshTripDocumentsClickCommandBinding => new Binding(nameof(TripItineraryViewModel.RefreshTripDocumentsClickCommand));
        internal static Binding HasTripDocumentsBinding => new Binding(nameof(TripItineraryViewModel.HasTripDocuments));
        internal static Binding TripDocumentsBinding => new Binding(nameof(TripItineraryViewModel.TripDocuments));
        internal static Binding ShowDocumentMenuClickCommandBinding => new Binding(nameof(TripItineraryViewModel.ShowDocumentMenuClickCommand));
        internal static Binding ShowTripCommentsBinding => new Binding(nameof(TripItineraryViewModel.ShowTripComments));
        internal static Binding OpenExpenseClaimClickCommandBinding => new Binding(nameof(TripItineraryViewModel.OpenExpenseClaimClickCommand));
        /// <summary>
        /// Each binding sets only a path, so it resolves against the binding context of whatever
        /// control it is applied to.
        /// </summary>
        internal static Binding HasExpenseClaimBinding => new Binding(nameof(TripItineraryViewModel.HasExpenseClaim));
    }
}
