/*
 * Wires the profile area of the app into the Prism container: each profile screen is paired with
 * its view model for navigation, and the profile, credit-card and Google data layers are built
 * here and registered as ready-made instances. RegisterTypes is the only public entry point and
 * runs view registration before service setup. Each repository is constructed around the same
 * service client object that is registered for that client's interface, so code resolving either
 * one gets objects wired to each other. The shared cache manager and configuration come from the
 * caller, not from the container.
 */
using Prism.Ioc;
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.ViewModels.Profile;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Address;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Car;
using ValdaDor.Mobile.Platform.ViewModels.Profile.CreditCard;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Documents;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Loyalties;
using ValdaDor.Mobile.Platform.ViewModels.Profile.PersonalDetails;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Signature;
using ValdaDor.Mobile.Repository.Repository.CreditCard;
using ValdaDor.Mobile.Repository.Repository.Google;
using ValdaDor.Mobile.Repository.Repository.MyProfile;
using ValdaDor.Mobile.Services.Configuration;
using ValdaDor.Mobile.Services.ServiceClient.CreditCard;
using ValdaDor.Mobile.Services.ServiceClient.Google;
using ValdaDor.Mobile.Services.ServiceClient.MyProfile;
using ValdaDor.Mobile.Views.Profile;
using ValdaDor.Mobile.Views.Profile.Address;
using ValdaDor.Mobile.Views.Profile.Car;
using ValdaDor.Mobile.Views.Profile.CreditCard;
using ValdaDor.Mobile.Views.Profile.Documents;
using ValdaDor.Mobile.Views.Profile.Loyalties;
using ValdaDor.Mobile.Views.Profile.PersonalDetails;
using ValdaDor.Mobile.Views.Profile.Signature;

namespace ValdaDor.Mobile.Config
{
    public class ProfileConfig
    {
        /// <summary>
        /// Needs a provider on which IAttachmentRepository can already be resolved, because the
        /// service setup takes that repository from the container instead of registering it here.
        /// </summary>
        public static void RegisterTypes(
            IContainerRegistry registryContainer,
            ValdaDorServiceConfiguration config,
            ICacheManager cacheManager,
            IContainerProvider containerProvider)
        {
            setupViews(registryContainer);
            setupServices(registryContainer, config, cacheManager, containerProvider);
        }

        /// <summary>
        /// Registers each page type with its view model so Prism navigation can create both; by
        /// default a page is navigated to by its type name, so renaming a page class changes its
        /// navigation key.
        /// </summary>
        private static void setupViews(IContainerRegistry container)
        {
            container.RegisterForNavigation<ProfileMenuPage, ProfileMenuViewModel>();
            container.RegisterForNavigation<PersonalDetailsPage, PersonalDetailsViewModel>();
            container.RegisterForNavigation<ContactDetailsPage, ContactDetailsViewModel>();
            container.RegisterForNavigation<EmergencyAndMedicalDetailsPage, EmergencyAndMedicalDetailsViewModel>();
            container.RegisterForNavigation<TravelPreferencesPage, TravelPreferencesViewModel>();
            container.RegisterForNavigation<CompanyProfileDetailsPage, CompanyProfileDetailsViewModel>();
            container.RegisterForNavigation<AddressListPage, AddressListViewModel>();
            container.RegisterForNavigation<AddressDetailPage, AddressDetailViewModel>();
            container.RegisterForNavigation<CarListPage, CarListViewModel>();
            container.RegisterForNavigation<CarDetailPage, CarDetailViewModel>();
            container.RegisterForNavigation<DocumentListPage, DocumentListViewModel>();
            container.RegisterForNavigation<DocumentDetailPage, DocumentDetailViewModel>();
            container.RegisterForNavigation<CreditCardListPage, CreditCardListViewModel>();
            container.RegisterForNavigation<CreditCardDetailPage, CreditCardDetailViewModel>();
            container.RegisterForNavigation<LoyaltyListPage, LoyaltyListViewModel>();
            container.RegisterForNavigation<LoyaltyDetailPage, LoyaltyDetailViewModel>();
            container.RegisterForNavigation<CreateSignaturePage, CreateSignatureViewModel>();
            container.RegisterForNavigation<ViewSignaturePage, ViewSignatureViewModel>();
        }
        /// <summary>
        /// Builds clients and repositories eagerly, during this call, instead of letting the
        /// container construct them on first resolve; because each is registered as an instance,
        /// the app shares one object per interface.
        /// </summary>
        private static void setupServices(IContainerRegistry registryContainer, ValdaDorServiceConfiguration config, ICacheManager cacheManager, IContainerProvider containerProvider)
        {
            // Resolved first because the profile repository takes it at construction, so it must
            // already be registered by the time this method runs.
            var attachmentRepository = containerProvider.Resolve<IAttachmentRepository>();

            var myProfileServiceClient = new MyProfileServiceClient(config);
            // The repository is built from the same client object that is registered below, so
            // both interfaces resolve to connected objects.
            var myProfileRepository = new MyProfileRepository(cacheManager, myProfileServiceClient, attachmentRepository);

            registryContainer.RegisterInstance(typeof(IMyProfileServiceClient), myProfileServiceClient);
            registryContainer.RegisterInstance(typeof(IMyProfileRepository), myProfileRepository);

            // Credit-card and Google data follow the same pairing: one client from the
            // configuration, one repository over the shared cache and that client, and both
            // registered as instances.
            var creditCardServiceClient = new CreditCardServiceClient(config);
            var creditCardRepository = new CreditCardRepository(cacheManager, creditCardServiceClient);
            registryContainer.RegisterInstance(typeof(ICreditCardServiceClient), creditCardServiceClient);
            registryContainer.RegisterInstance(typeof(ICreditCardRepository), creditCardRepository);

            var googleServiceClient = new GoogleServiceClient(config);
            var googleRepository = new GoogleRepository(cacheManager, googleServiceClient);
            registryContainer.RegisterInstance(typeof(IGoogleServiceClient), googleServiceClient);
            registryContainer.RegisterInstance(typeof(IGoogleRepository), googleRepository);
        }
    }
}
