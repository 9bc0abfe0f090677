/*
 * Builds the "My Profile" menu screen: a list of profile sections that can be tapped, plus a fixed
 * list of search entries that lead to the same pages. The constructor creates the three commands
 * and sets the title. Neither list is filled until OnViewCreated runs viewSetup. viewSetup checks
 * one remote feature toggle per section and adds only the enabled sections, then fills the search
 * list, shows the content and hides the keyboard. Both lists live on a ProfileMenuContext that the
 * bound properties write into by reference. Tapping a menu item or a search result navigates
 * through NavigationHandler with that entry's page name and NavigationParameters.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.ContextModels.MyProfile;
using ValdaDor.Mobile.Platform.Models.DataModels.Misc;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.Navigation;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;
using ValdaDor.Mobile.Platform.Services.RemoteAppConfiguration;

namespace ValdaDor.Mobile.Platform.ViewModels.Profile
{
    /// <summary>
    /// Relies on ValdaDorViewModelBase for SetProperty, ChangeContentStatus, PageTitle and
    /// NavigationService, which the members below use but do not declare.
    /// </summary>
    public class ProfileMenuViewModel : ValdaDorViewModelBase
    {
        #region Private Props

        /// <summary>
        /// Used once, at the end of viewSetup, to hide the keyboard after the menu has been
        /// rebuilt.
        /// </summary>
        private readonly IKeyboardHelper _keyboardHelper;
        /// <summary>
        /// Created once in the constructor and never replaced. NavigationListItem and
        /// SearchProfileList pass its members to SetProperty by ref, so those members must stay
        /// fields on ProfileMenuContext.
        /// </summary>
        private readonly ProfileMenuContext _context;
        /// <summary>
        /// Backing field for IsClearVisible. It is only ever set from the FilterText setter, so it
        /// follows whether the filter text is empty.
        /// </summary>
        private bool _isClearVisible;
        private string _filterText;
        /// <summary>
        /// Holds the search entry the user picked. appSearchNavigateAction reads it and then resets
        /// it to null.
        /// </summary>
        private AppSearch _selectedSearchValue;

        #endregion

        #region Constructors

        /// <summary>
        /// Each command is bound to its private handler before setupDefaultContext runs. This
        /// constructor does not load any list data; that happens in viewSetup.
        /// </summary>
        public ProfileMenuViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IKeyboardHelper keyboardHelper) : base(navigationService, pageDialogService)
        {
            _keyboardHelper = keyboardHelper;
            _context = new ProfileMenuContext();
            MenuNavigateClickCommand = new DelegateCommand<ProfileMenuItem>(menuNavigateAction);
            SearchNavigateClickCommand = new DelegateCommand(appSearchNavigateAction);
            ClearSearchValueClickCommand = new DelegateCommand(clearSearchValueAction);
            // Passes an empty title, which the SetPageTitle override below turns into "My
            // Profile".
            setupDefaultContext();
        }
        /// <summary>
        /// Awaits viewSetup, which does all of its work synchronously and returns a task that has
        /// already completed.
        /// </summary>
        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        #endregion

        #region Setup methods

        private void setupDefaultContext()
        {
            SetPageTitle("");
        }
        /// <summary>
        /// Rebuilds the whole menu from the current toggle state each time it runs. The order of
        /// the checks below is the order of the rows on screen.
        /// </summary>
        private Task viewSetup()
        {
            var navigationItems = new List<ProfileMenuItem>();

            // Data is read with ?., so a null Data makes the comparison with Available false and
            // the section is left out. Any variation other than Available also hides it.
            // GetFeatureToggleConfig itself is dereferenced directly, so it has to return a result
            // for each toggle name.
            if (RemoteConfigManager.Current.GetFeatureToggleConfig("personal-details-toggle").Data?.VariationType == VariationType.Available)
            {
                // Every item built here has IsVisible true and CellType Normal. Normal is the only
                // cell type that menuNavigateAction acts on, so all of these rows can be tapped.
                navigationItems.Add(new ProfileMenuItem
                {
                    Title = "Personal Details",
                    Icon = "\uF2C2",
                    IsVisible = true,
                    NavigationUrl = "PersonalDetailsPage",
                    CellType = NavigationCellType.Normal
                });
            }

            if (RemoteConfigManager.Current.GetFeatureToggleConfig("company-profile-details-toggle").Data?.VariationType == VariationType.Available)
            {
                navigationItems.Add(new ProfileMenuItem
                {
                    Title = "Company Profile Details",
                    Icon = "\uF0F7",
                    IsVisible = true,
                    NavigationUrl = "CompanyProfileDetailsPage",
                    CellType = NavigationCellType.Normal
                });
            }

            if (RemoteConfigManager.Current.GetFeatureToggleConfig("contact-details-toggle").Data?.VariationType == VariationType.Available)
            {
                navigationItems.Add(new ProfileMenuItem
                {
                    Title = "Contact Details",
                    Icon = "\uF2B9",
                    IsVisible = true,
                    NavigationUrl = "ContactDetailsPage",
                    CellType = NavigationCellType.Normal
                });
            }

            if (RemoteConfigManager.Current.GetFeatureToggleConfig("signature-toggle").Data?.VariationType == VariationType.Available)
            {
                navigationItems.Add(new ProfileMenuItem
                {
                    Title = "Signature",
                    Icon = "\uF5B7",
                    IsVisible = true,
                    NavigationUrl = "ViewSignaturePage",
                    CellType = NavigationCellType.Normal
                });
            }

            // Addresses, Credit Cards, Loyalties and Cars point to list pages rather than detail
            // pages, but they are built and navigated the same way as the sections above.
            if (RemoteConfigManager.Current.GetFeatureToggleConfig("addresses-toggle").Data?.VariationType == VariationType.Available)
            {
                navigationItems.Add(new ProfileMenuItem
                {
                    Title = "Addresses",
                    Icon = "\uF5A0",
                    IsVisible = true,
                    NavigationUrl = "AddressListPage",
                    CellType = NavigationCellType.Normal
                });
            }

            if (RemoteConfigManager.Current.GetFeatureToggleConfig("credit-cards-toggle").Data?.VariationType == VariationType.Available)
            {
                navigationItems.Add(new ProfileMenuItem
                {
                    Title = "Credit Cards",
                    Icon = "\uF09D",
                    IsVisible = true,
                    NavigationUrl = "CreditCardListPage",
                    CellType = NavigationCellType.Normal
                });
            }

            if (RemoteConfigManager.Current.GetFeatureToggleConfig("travel-preferences-toggle").Data?.VariationType == VariationType.Available)
            {
                navigationItems.Add(new ProfileMenuItem
                {
                    Title = "Travel Preferences",
                    Icon = "\uE21F",
                    IsVisible = true,
                    NavigationUrl = "TravelPreferencesPage",
                    CellType = NavigationCellType.Normal
                });
            }

            if (RemoteConfigManager.Current.GetFeatureToggleConfig("emergency-and-medical-details-toggle").Data?.VariationType == VariationType.Available)
            {
                navigationItems.Add(new ProfileMenuItem
                {
                    Title = "Emergency & Medical Details",
                    Icon = "\uF0F8",
                    IsVisible = true,
                    NavigationUrl = "EmergencyAndMedicalDetailsPage",
                    CellType = NavigationCellType.Normal
                });
            }

            if (RemoteConfigManager.Current.GetFeatureToggleConfig("loyalties-toggle").Data?.VariationType == VariationType.Available)
            {
                navigationItems.Add(new ProfileMenuItem
                {
                    Title = "Loyalties",
                    Icon = "\uE4DF",
                    IsVisible = true,
                    NavigationUrl = "LoyaltyListPage",
                    CellType = NavigationCellType.Normal
                });
            }

            if (RemoteConfigManager.Current.GetFeatureToggleConfig("cars-toggle").Data?.VariationType == VariationType.Available)
            {
                navigationItems.Add(new ProfileMenuItem
                {
                    Title = "Cars",
                    Icon = "\uE343",
                    IsVisible = true,
                    NavigationUrl = "CarListPage",
                    CellType = NavigationCellType.Normal
                });
            }

            // From here on, five sections all target DocumentListPage. They differ only in the
            // DocumentTypeOptions value passed under the "DocumentTypeOptions" key, which the
            // Get*Options factory methods supply.
            if (RemoteConfigManager.Current.GetFeatureToggleConfig("general-documents-toggle").Data?.VariationType == VariationType.Available)
            {
                navigationItems.Add(new ProfileMenuItem
                {
                    Title = "General Documents",
                    Icon = "\uF016",
                    IsVisible = true,
                    NavigationUrl = "DocumentListPage",
                    CellType = NavigationCellType.Normal,
                    NavigationParameters = new NavigationParameters
                    {
                        { "DocumentTypeOptions", DocumentTypeOptions.GetGeneralDocumentOptions() }
                    }
                });
            }

            // Same page as General Documents. The GetVisaOptions value is the only thing that
            // makes this row open visas.
            if (RemoteConfigManager.Current.GetFeatureToggleConfig("visas-toggle").Data?.VariationType == VariationType.Available)
            {
                navigationItems.Add(new ProfileMenuItem
                {
                    Title = "Visas",
                    Icon = "\uF316",
                    IsVisible = true,
                    NavigationUrl = "DocumentListPage",
                    CellType = NavigationCellType.Normal,
                    NavigationParameters = new NavigationParameters
                    {
                        { "DocumentTypeOptions", DocumentTypeOptions.GetVisaOptions() }
                    }
                });
            }

            // Same page as the other document rows, with the value from GetPassportOptions.
            if (RemoteConfigManager.Current.GetFeatureToggleConfig("passports-toggle").Data?.VariationType == VariationType.Available)
            {
                navigationItems.Add(new ProfileMenuItem
                {
                    Title = "Passports",
                    Icon = "\uF5AB",
                    IsVisible = true,
                    NavigationUrl = "DocumentListPage",
                    CellType = NavigationCellType.Normal,
                    NavigationParameters = new NavigationParameters
                    {
                        { "DocumentTypeOptions", DocumentTypeOptions.GetPassportOptions() }
                    }
                });
            }

            // Same page as the other document rows, with the value from GetDriversLicenseOptions.
            if (RemoteConfigManager.Current.GetFeatureToggleConfig("drivers-licenses-toggle").Data?.VariationType == VariationType.Available)
            {
                navigationItems.Add(new ProfileMenuItem
                {
                    Title = "Driver's Licenses",
                    Icon = "\uF47F",
                    IsVisible = true,
                    NavigationUrl = "DocumentListPage",
                    CellType = NavigationCellType.Normal,
                    NavigationParameters = new NavigationParameters
                    {
                        { "DocumentTypeOptions", DocumentTypeOptions.GetDriversLicenseOptions() }
                    }
                });
            }
            // Last conditional entry. If every toggle is off, navigationItems stays empty and the
            // menu shows no rows.
            if (RemoteConfigManager.Current.GetFeatureToggleConfig("vaccinations-toggle").Data?.VariationType == VariationType.Available)
            {
                navigationItems.Add(new ProfileMenuItem
                {
                    Title = "Vaccinations",
                    Icon = "\uF48E",
                    IsVisible = true,
                    NavigationUrl = "DocumentListPage",
                    CellType = NavigationCellType.Normal,
                    NavigationParameters = new NavigationParameters
                    {
                        { "DocumentTypeOptions", DocumentTypeOptions.GetVaccinationOptions() }
                    }
                });
            }
            // The collection is replaced in one assignment rather than filled row by row, so the
            // bound list gets a single property change for the whole rebuild.
            NavigationListItem = new ObservableCollection<ProfileMenuItem>(navigationItems);
            // The search list is built without consulting any toggle. A search entry can still
            // lead to a section whose menu row is hidden; for example, with "cars-toggle" off,
            // "Cars/Vehicles" is still searchable.
            setupSearchProfileList();

            // Switches the base view to its content state only after both collections have been
            // assigned.
            ChangeContentStatus(LoadingStatus.ShowContent);
            _keyboardHelper.HideKeyboard();
            // Task.FromResult(0) gives a completed Task<int>, which is returned as a plain Task to
            // satisfy the signature.
            return Task.FromResult(0);
        }

        /// <summary>
        /// A null or empty argument falls back to "My Profile". Any other value, including
        /// whitespace, is used as given.
        /// </summary>
        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "My Profile";
                return;
            }

            PageTitle = pageTitle;
        }

        /// <summary>
        /// Menu Navigation list
        /// </summary>
        public ObservableCollection<ProfileMenuItem> NavigationListItem
        {
            get => _context.NavigationListItem;
            // SetProperty writes straight into the context's field and raises the change
            // notification only when the reference differs.
            set => SetProperty(ref _context.NavigationListItem, value);
        }


        /// <summary>
        /// App Search Items
        /// </summary>
        public ObservableCollection<AppSearch> SearchProfileList
        {
            get => _context.SearchProfileList;
            // Assigned by setupSearchProfileList each time viewSetup runs, replacing the previous
            // collection.
            set => SetProperty(ref _context.SearchProfileList, value);
        }

        /// <summary>
        /// Is search clear Visible
        /// </summary>
        public bool IsClearVisible
        {
            // Read-only in practice: FilterText sets it, and nothing else in this class does.
            get => _isClearVisible;
            set => SetProperty(ref _isClearVisible, value);
        }

        /// <summary>
        /// When user enter filter text
        /// </summary>
        public string FilterText
        {
            get => _filterText;
            set
            {
                // This runs before SetProperty, so the clear-button flag is refreshed even when
                // the text has not changed. For example, "Meal" gives true, and both "" and null
                // give false. Within this class, setting the text has no other effect; it does not
                // filter SearchProfileList.
                IsClearVisible = !String.IsNullOrEmpty(value);
                SetProperty(ref _filterText, value);
            }
        }

        /// <summary>
        /// When user selected search item
        /// </summary>
        public AppSearch SelectedSearchValue
        {
            get => _selectedSearchValue;
            // Setting this does not navigate by itself. Navigation happens only when
            // SearchNavigateClickCommand runs.
            set => SetProperty(ref _selectedSearchValue, value);
        }
        #endregion

        #region Commands

        /// <summary>
        /// Menu Navigation Command
        /// </summary>
        public DelegateCommand<ProfileMenuItem> MenuNavigateClickCommand { get; }

        /// <summary>
        /// App Search Item Selected
        /// </summary>
        public DelegateCommand SearchNavigateClickCommand { get; }

        /// <summary>
        /// Runs clearSearchValueAction, which empties FilterText and, through its setter, hides the
        /// clear button.
        /// </summary>
        public DelegateCommand ClearSearchValueClickCommand { get; }

        #region Actions

        /// <summary>
        /// Does nothing for a null item or any cell type other than Normal. The breadcrumb is
        /// logged before navigation, so it is recorded even if navigation fails.
        /// </summary>
        private async void menuNavigateAction(ProfileMenuItem item)
        {
            if (item?.CellType == NavigationCellType.Normal)
            {
                LoggingManager.Current.AddActionBreadcrumb($"Navigating To {item.NavigationUrl}");
                // The item's NavigationParameters are passed as they are. For the document rows
                // they carry the DocumentTypeOptions that DocumentListPage receives; for the other
                // rows the initializer never sets them.
                await NavigationHandler.NavigateToPageAsync(NavigationService, item.NavigationUrl,
                    item.NavigationParameters);
            }

        }

        private async void appSearchNavigateAction()
        {
            // A null selection ends the handler before anything is logged or navigated.
            if(SelectedSearchValue==null)return;
            LoggingManager.Current.AddActionBreadcrumb($"Navigating To {SelectedSearchValue.Path}");
            // Path and NavigationParameters are read from the selection before it is cleared
            // below. After the await, the same entry still supplies both values.
            await NavigationHandler.NavigateToPageAsync(NavigationService, SelectedSearchValue.Path, SelectedSearchValue.NavigationParameters);
            // Runs only after the navigation call finishes, so the filter text and clear button
            // are reset once the target page has been requested.
            clearSearchValueAction();
            // Clears the selection last, so picking the same entry again counts as a new selection
            // rather than an unchanged value.
            SelectedSearchValue = null;
        }

        /// <summary>
        /// Setting the text to "" through the property, rather than the field, also drives
        /// IsClearVisible to false.
        /// </summary>
        private void clearSearchValueAction()
        {
            FilterText = "";

        }

        #endregion

        #endregion
        /// <summary>
        /// Rebuilt on each call, so LocalizationHelper.Localize runs again for the delete text
        /// every time viewSetup runs.
        /// </summary>
        private void setupSearchProfileList()
        {
            // Each entry takes three strings and, for the document entries, a
            // NavigationParameters. The third string matches the NavigationUrl of the
            // corresponding menu row. The five document entries build their DocumentTypeOptions
            // inline instead of calling the factory methods the menu rows use, so a change to one
            // set does not reach the other. They share the "DocumentTypeOptions" key, and each
            // sets its own Is* flag, for example IsVisa for visas.
            var searchItems = new List<AppSearch>
            {
                new AppSearch("Title", "Personal Details", "PersonalDetailsPage"),
                new AppSearch("Names", "Personal Details", "PersonalDetailsPage"),
                new AppSearch("ID Number", "Personal Details", "PersonalDetailsPage"),
                new AppSearch("Passport Number", "Personal Details", "PersonalDetailsPage"),
                new AppSearch("Date of Birth", "Personal Details", "PersonalDetailsPage"),

                new AppSearch("Job Title", "Company Profile", "CompanyProfileDetailsPage"),
                new AppSearch("Employee Number", "Company Profile", "CompanyProfileDetailsPage"),
                new AppSearch("Default Business Unit", "Company Profile", "CompanyProfileDetailsPage"),
                new AppSearch("Default Cost Center", "Company Profile", "CompanyProfileDetailsPage"),
                new AppSearch("Out Of Office", "Company Profile", "CompanyProfileDetailsPage"),

                new AppSearch("Email Address", "Contact Details", "ContactDetailsPage"),
                new AppSearch("Mobile Number", "Contact Details", "ContactDetailsPage"),
                new AppSearch("Work Number", "Contact Details", "ContactDetailsPage"),
                new AppSearch("SMS Friendly Hours", "Contact Details", "ContactDetailsPage"),
                new AppSearch("Email Friendly Hours", "Contact Details", "ContactDetailsPage"),

                new AppSearch("Addresses", "My Addresses", "AddressListPage"),

                new AppSearch("Credit Cards", "Cards", "CreditCardListPage"),

                new AppSearch("Meal", "Travel Preferences", "TravelPreferencesPage"),
                new AppSearch("Preferred Seat", "Travel Preferences", "TravelPreferencesPage"),
                new AppSearch("General Comments", "Travel Preferences", "TravelPreferencesPage"),


                new AppSearch("Emergency Contact Name", "Emergency & Medical Details", "EmergencyAndMedicalDetailsPage"),
                new AppSearch("Emergency Contact Number", "Emergency & Medical Details", "EmergencyAndMedicalDetailsPage"),
                new AppSearch("Emergency Contact Email", "Emergency & Medical Details", "EmergencyAndMedicalDetailsPage"),
                new AppSearch("Doctor's Name", "Emergency & Medical Details", "EmergencyAndMedicalDetailsPage"),
                new AppSearch("Doctor's Number", "Emergency & Medical Details", "EmergencyAndMedicalDetailsPage"),
                new AppSearch("Medical Aid Name", "Emergency & Medical Details", "EmergencyAndMedicalDetailsPage"),
                new AppSearch("Medical Aid Number", "Emergency & Medical Details", "EmergencyAndMedicalDetailsPage"),

                new AppSearch("Loyalty Cards", "Loyalties", "LoyaltyListPage"),


                new AppSearch("Cars/Vehicles", "Cars", "CarListPage"),

                new AppSearch("General Documents", "Documents", "DocumentListPage", new NavigationParameters
                {
                    { "DocumentTypeOptions",new DocumentTypeOptions
                        {
                            DocumentType  = "GENERALPROFILE",
                            DocumentTypeName = "Document",
                            DeleteDocumentText = LocalizationHelper.Localize(LocalizationKey.DeleteThisDocument),
                            IsGeneralType = true,
                            ListAddButtonText = "ADD DOCUMENT",
                            NoContentText = "You have no Documents, add one below",
                            SaveButtonText = "SAVE DOCUMENT",
                            ListPageTitle = "My Documents"
                        }
                    }
                }),
                new AppSearch("Visas", "Documents", "DocumentListPage", new NavigationParameters
                {
                    { "DocumentTypeOptions",new DocumentTypeOptions
                        {
                            DocumentType  = "Visa",
                            DocumentTypeName = "Visa",
                            DeleteDocumentText = LocalizationHelper.Localize(LocalizationKey.DeleteThisDocument),
                            IsVisa = true,
                            ListAddButtonText = "ADD VISA",
                            NoContentText = "You have no Visas, add one below",
                            SaveButtonText = "SAVE VISA",
                            ListPageTitle = "My Visas"
                        }
                    }
                }),
                new AppSearch("Passports", "Documents", "DocumentListPage", new NavigationParameters
                {
                    { "DocumentTypeOptions", new DocumentTypeOptions
                        {
                            DocumentType  = "PASSPORT",
                            DocumentTypeName = "Passport",
                            DeleteDocumentText = LocalizationHelper.Localize(LocalizationKey.DeleteThisDocument),
                            IsPassport = true,
                            ListAddButtonText = "ADD PASSPORT",
                            NoContentText = "You have no Passports, add one below",
                            SaveButtonText = "SAVE PASSPORT",
                            ListPageTitle = "My Passports"
                        }
                    }
                }),
                new AppSearch("Drivers Licenses", "Documents", "DocumentListPage", new NavigationParameters
                {
                    { "DocumentTypeOptions",new DocumentTypeOptions
                        {
                            DocumentType  = "Drivers",
                            DocumentTypeName = "Drivers License",
                            DeleteDocumentText = LocalizationHelper.Localize(LocalizationKey.DeleteThisDocument),
                            IsDriversLicense = true,
                            ListAddButtonText = "ADD DRIVERS LICENSE",
                            NoContentText = "You have no Drivers License's, add one below",
                            SaveButtonText = "SAVE LICENSE",
                            ListPageTitle = "My Drivers Licenses"
                        }
                    }
                }),
                new AppSearch("Vaccinations", "Documents", "DocumentListPage", new NavigationParameters
                {
                    { "DocumentTypeOptions",new DocumentTypeOptions
                        {
                            DocumentType  = "Vaccinations",
                            DocumentTypeName = "Vaccination",
                            DeleteDocumentText = LocalizationHelper.Localize(LocalizationKey.DeleteThisDocument),
                            IsVaccination = true,
                            ListAddButtonText = "ADD VACCINATION",
                            NoContentText = "You have no Vaccinations, add one below",
                            SaveButtonText = "SAVE VACCINATION",
                            ListPageTitle = "My Vaccinations"
                        }
                    }
                })
            };


            // Wrapped in a new collection and assigned in one step, like NavigationListItem, so
            // the search view is bound to the complete list at once.
            SearchProfileList = new ObservableCollection<AppSearch>(searchItems);
        }

    }
}
