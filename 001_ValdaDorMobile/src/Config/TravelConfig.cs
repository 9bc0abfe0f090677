/*
 * Registers the travel area with the Prism container: booking, flight search, rewards and
 * itinerary pages, three travel dialogs, and the data layer behind them. RegisterTypes runs pages,
 * then dialogs, then services. The service step takes file and attachment services that must
 * already be registered, sets the static carrier-logo server from the configuration, then builds
 * the itinerary and travel repositories around client and service objects that are also registered
 * as instances, so the repositories and anyone resolving those interfaces share the same objects.
 */
using ValdaDor.Mobile.Services.Configuration;
using ValdaDor.Mobile.Abstractions.Cache;
using Prism.Ioc;
using ValdaDor.Mobile.Services.ServiceClient.Travel;
using ValdaDor.Mobile.Services.RealTime.Air;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Repository.Repository.Travel;
using ValdaDor.Mobile.Views.Travel;
using ValdaDor.Mobile.Platform.ViewModels.Travel;
using ValdaDor.Mobile.Views.Travel.Booking.Air;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.Air;
using ValdaDor.Mobile.Services.RealTime.Cart;
using ValdaDor.Mobile.Abstractions.RealTime;
using ValdaDor.Mobile.Views.Travel.Itinerary;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Itinerary;
using ValdaDor.Mobile.Dialogs.Travel;
using ValdaDor.Mobile.Platform.ViewModels.Dialogs.Travel;
using ValdaDor.Mobile.Views.Travel.Rewards;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Rewards;
using ValdaDor.Mobile.Views.Travel.Booking.NewBooking;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Services.Models.Settings;

namespace ValdaDor.Mobile.Config
{
    public static class TravelConfig
    {
        /// <summary>
        /// Expects a provider on which IFileManager, IAttachmentRepository and
        /// IAttachmentServiceClient are already resolvable.
        /// </summary>
        public static void RegisterTypes(IContainerRegistry registryContainer, ValdaDorServiceConfiguration config, ICacheManager cacheManager, IContainerProvider containerProvider)
        {
            setupViews(registryContainer);
            setupDialogs(registryContainer);
            setupServices(registryContainer, config, cacheManager, containerProvider);
        }
        /// <summary>
        /// Dialogs go through Prism's dialog service and are keyed separately from the pages in
        /// setupViews.
        /// </summary>
        private static void setupDialogs(IContainerRegistry container)
        {
            container.RegisterDialog<BookingSuccessDialog, BookingSuccessViewModel>();
            container.RegisterDialog<AirMissedSavingsDialog, AirMissedSavingsViewModel>();
            container.RegisterDialog<TransferUpdateListDialog, TransferUpdateListViewModel>();
        }
        private static void setupViews(IContainerRegistry container)
        {
            container.RegisterForNavigation<TravelMenuPage, TravelMenuViewModel>();
            container.RegisterForNavigation<NewBookingPage, NewBookingViewModel>();
            container.RegisterForNavigation<CheckoutTravelPage, CheckoutTravelViewModel>();
            container.RegisterForNavigation<SearchFlightsPage, SearchFlightsViewModel>();
            container.RegisterForNavigation<FlightSelectionOverviewPage, FlightSelectionOverviewViewModel>();
            container.RegisterForNavigation<TicketOptionSelectionPage, TicketOptionSelectionViewModel>();
            container.RegisterForNavigation<FareSelectionPage, FareSelectionViewModel>();
            container.RegisterForNavigation<RewardsBookNowWebPage, RewardsBookNowWebViewModel>();
            container.RegisterForNavigation<MyTripsPage, MyTripsViewModel>();
            container.RegisterForNavigation<TripItineraryPage, TripItineraryViewModel>();
            container.RegisterForNavigation<TransferProgressPage, TransferProgressViewModel>();

        }

        /// <summary>
        /// Setting TravelServiceConstants.LogoServer writes a static, so the value holds for the
        /// whole process and a later call with another configuration replaces it.
        /// </summary>
        private static void setupServices(IContainerRegistry container, ValdaDorServiceConfiguration config, ICacheManager cacheManager, IContainerProvider containerProvider)
        {
            // All three are needed by the constructors below and must already be registered before
            // this method runs.
            var fileManager = containerProvider.Resolve<IFileManager>();
            var attachmentRepository = containerProvider.Resolve<IAttachmentRepository>();
            var attachmentServiceClient = containerProvider.Resolve<IAttachmentServiceClient>();

            // Carrier logos are addressed on the web server that the travel clients call.
            TravelServiceConstants.LogoServer = config.ValdaDorDomain;

            // The itinerary repository takes both the attachment repository and the attachment
            // client resolved above, alongside its own client.
            var tripItineraryServiceClient = new TripItineraryServiceClient(config);
            var tripItineraryRepository = new TripItineraryRepository(cacheManager, tripItineraryServiceClient, attachmentRepository, attachmentServiceClient);
            container.RegisterInstance(typeof(ITripItineraryServiceClient), tripItineraryServiceClient);
            container.RegisterInstance(typeof(ITripItineraryRepository), tripItineraryRepository);

            // These two real-time services are created once, passed into TravelRepository and also
            // registered, so the repository and direct resolvers of ICartBookingService or
            // IAirAvailabilityService use the same objects.
            var airAvailabilityService = new AirAvailabilityService(config);
            var cartBookingService = new CartBookingService(config);

            // TravelRepository also takes the file manager resolved above; it is built before its
            // dependencies are registered, which works because it receives them directly rather
            // than from the container.
            var travelServiceClient = new TravelServiceClient(config);
            var travelRepository = new TravelRepository(cacheManager, airAvailabilityService, travelServiceClient, cartBookingService, fileManager);
            container.RegisterInstance(typeof(ICartBookingService), cartBookingService);
            container.RegisterInstance(typeof(IAirAvailabilityService), airAvailabilityService);
            container.RegisterInstance(typeof(ITravelServiceClient), travelServiceClient);
            container.RegisterInstance(typeof(ITravelRepository), travelRepository);
        }
    }
}
