/*
 * Loads the user's profile documents from the repository and narrows them to the one document type
 * named by the DocumentTypeOptions navigation parameter. Each matching document gets an expiry
 * label and header colour, and the results are sorted for display. On creation, viewSetup reads
 * the options, fetches the documents, filters them and sets the loading status. Refresh and delete
 * fetch and filter again through the same filterDocuments step. DocumentOptions must be set before
 * filtering, because filterDocuments returns an empty list while it is null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.ContextModels.MyProfile;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Services;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Navigation;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.ViewModels.Profile.Documents
{
    public class DocumentListViewModel : ValdaDorViewModelBase
    {
        private readonly IMyProfileRepository _myProfileRepository;
        /// <summary>
        /// Holds the DocumentList backing field. DocumentList passes that field by ref to
        /// SetProperty, so it has to stay a field and cannot become a property.
        /// </summary>
        private readonly UserDocumentListContext _context;
        /// <summary>
        /// Stays null until a DocumentTypeOptions value arrives through navigation. Until then
        /// every fetch filters to an empty list and the page shows NoContent.
        /// </summary>
        private DocumentTypeOptions _documentOptions;

        public DocumentListViewModel(INavigationService navigationService, IPageDialogService pageDialogService,
            IMyProfileRepository myProfileRepository) : base(navigationService, pageDialogService)
        {
            _myProfileRepository = myProfileRepository;
            _context = new UserDocumentListContext();

            // The commands are created in the constructor because viewSetup later assigns
            // DeleteDocumentClickCommand to each fetched document.
            RefreshListClickCommand = new DelegateCommand(refreshListAction);
            SelectedItemClickCommand = new DelegateCommand<UserDocument>(selectedItemAction);
            AddDocumentClickCommand = new DelegateCommand(addDocumentAction);
            DeleteDocumentClickCommand = new DelegateCommand<UserDocument>(deleteDocumentAction);

            // Passing an empty title makes the SetPageTitle override fall back to its default text
            // until options supply a real title.
            setupDefaultContext();
        }

        protected override async Task OnViewCreated()
        {
            // The whole first load goes through viewSetup: reading parameters, fetching, filtering
            // and setting the content status.
            await viewSetup();
        }

        private void setupDefaultContext()
        {
            SetPageTitle("");
        }

        private async Task viewSetup()
        {
            //Set Params
            if (NavigationParameters.ContainsKey("DocumentTypeOptions") &&
                NavigationParameters["DocumentTypeOptions"] is DocumentTypeOptions options)
            {
                // The pattern match requires the key to exist and to hold a DocumentTypeOptions.
                // If it does not, DocumentOptions keeps its previous value and the page keeps its
                // default title.
                DocumentOptions = options;
                SetPageTitle(DocumentOptions.ListPageTitle);
            }

            // Shows the loading state while the repository call is awaited.
            ChangeContentStatus(LoadingStatus.Loading);

            var response = await _myProfileRepository.GetUserDocuments();
            // A failure with no cached data ends the load. The user sees the error, the list
            // becomes an empty collection and the page shows NoContent.
            if (response.HasFailed && !response.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error),
                    response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.NoContent);
                DocumentList = new ObservableCollection<UserDocument>();
                return;
            }

            // A failure that still has cached data only shows the error. Execution continues with
            // response.Data, so the cached documents are displayed.
            if (response.HasFailed && response.HasCachedData)
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error),
                    response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));

            var filteredList = filterDocuments(response.Data);

            if (filteredList.Any())
            {
                //For swiped delete
                foreach (var car in response.Data)
                {
                    // Covers every fetched document, not only the filtered ones. Where keeps the
                    // same object references, so each displayed row carries the delete command
                    // used by the swipe action.
                    car.DeleteCommand = DeleteDocumentClickCommand;
                }

                DocumentList = new ObservableCollection<UserDocument>(filteredList);

                // If the navigation also carries an int "Id" that matches a document in the
                // filtered list, that document's detail page opens straight away through the
                // select command.
                if (NavigationParameters.TryGetValue("Id", out int id))
                {
                    var loyalty = DocumentList.FirstOrDefault(x => x.Id == id);

                    if (loyalty != null)
                    {
                        SelectedItemClickCommand.Execute(loyalty);
                    }
                }

                // Content is shown only after the list is assigned and any auto-selection has been
                // started.
                ChangeContentStatus(LoadingStatus.ShowContent);
            }
            else
            {
                // Nothing matched the type filter, or DocumentOptions is null, so an empty
                // collection replaces the list.
                DocumentList = new ObservableCollection<UserDocument>();
                ChangeContentStatus(LoadingStatus.NoContent);
            }
        }

        public override void SetPageTitle(string pageTitle = "")
        {
            // A null or empty title falls back to "My Documents".
            PageTitle = string.IsNullOrEmpty(pageTitle) ? "My Documents" : pageTitle;
        }

        public ObservableCollection<UserDocument> DocumentList
        {
            get => _context.DocumentList;
            // SetProperty writes into the context's field and raises the change notification that
            // the bound list relies on.
            set => SetProperty(ref _context.DocumentList, value);
        }

        public DocumentTypeOptions DocumentOptions
        {
            get => _documentOptions;
            private set => SetProperty(ref _documentOptions, value);
        }

        public DelegateCommand RefreshListClickCommand { get; }
        public DelegateCommand<UserDocument> SelectedItemClickCommand { get; }

        public DelegateCommand AddDocumentClickCommand { get; }

        public DelegateCommand<UserDocument> DeleteDocumentClickCommand { get; }

        private async void refreshListAction()
        {
            // Uses the pull-to-refresh state instead of Loading, but otherwise repeats viewSetup's
            // fetch and filter. It does not redo the "Id" auto-selection.
            ChangeContentStatus(LoadingStatus.PullToRefresh);

            var response = await _myProfileRepository.GetUserDocuments();
            if (response.HasFailed && !response.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error),
                    response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.NoContent);
                DocumentList = new ObservableCollection<UserDocument>();
                return;
            }

            if (response.HasFailed && response.HasCachedData)
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error),
                    response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));

            var filteredList = filterDocuments(response.Data);

            if (filteredList.Any())
            {
                // For swiped delete
                foreach (var car in response.Data)
                {
                    car.DeleteCommand = DeleteDocumentClickCommand;
                }

                // Replaces the collection with a fresh one instead of editing the old one, so
                // bindings see a single property change.
                DocumentList = new ObservableCollection<UserDocument>(filteredList);

                ChangeContentStatus(LoadingStatus.ShowContent);
            }
            else
            {
                // DocumentList is not reassigned here; only the status changes to NoContent.
                ChangeContentStatus(LoadingStatus.NoContent);
            }
        }

        private async void selectedItemAction(UserDocument item)
        {
            // The detail page receives both the tapped document and the current type options, so
            // it knows which kind of document it is showing.
            var navigationParams = new NavigationParameters
            {
                {"SelectedDocument", item},
                {"DocumentTypeOptions", DocumentOptions}
            };

            LoggingManager.Current.AddActionBreadcrumb("Document Detail");
            await NavigationHandler.NavigateToPageAsync(NavigationService, "DocumentDetailPage", navigationParams, false, true);
        }
        
        private async void addDocumentAction()
        {
            // Only the options are passed, with no "SelectedDocument" entry, so the detail page is
            // opened without an existing document.
            var navigationParams = new NavigationParameters
            {
                {"DocumentTypeOptions", DocumentOptions}
            };

            LoggingManager.Current.AddActionBreadcrumb("Document Detail");
            await NavigationHandler.NavigateToPageAsync(NavigationService, "DocumentDetailPage", navigationParams, false, true);
        }

        private async void deleteDocumentAction(UserDocument document)
        {
            // A null document shows a localized error and stops before any confirmation or
            // repository call.
            if (document == null)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error),
                    LocalizationHelper.Localize(LocalizationKey.NullDataMessage),
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));
                return;
            }

            // DisplayAlertAsync with accept and cancel buttons returns true only when the Delete
            // button is chosen. The message is null when DocumentOptions is null.
            var mustDelete = await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error),
                DocumentOptions?.DeleteDocumentText, LocalizationHelper.Localize(LocalizationKey.Delete),
                LocalizationHelper.Localize(LocalizationKey.Close));
            if (!mustDelete) return;

            ChangeContentStatus(LoadingStatus.Loading);
            var saveResponse = await _myProfileRepository.DeleteUserDocument(document.Id);

            // When the delete fails, the status goes back to ShowContent and the current list
            // stays as it was.
            if (saveResponse.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error),
                    saveResponse.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));

                ChangeContentStatus(LoadingStatus.ShowContent);
                return;
            }

            await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Success),
                LocalizationHelper.Localize(LocalizationKey.DocumentDeleted),
                LocalizationHelper.Localize(LocalizationKey.System_Ok));

            // After a successful delete the documents are fetched again, so the list reflects what
            // the repository now holds.
            var response = await _myProfileRepository.GetUserDocuments();
            if (response.HasFailed && !response.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error),
                    response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.NoContent);
                // If the reload fails with no cache, the status becomes NoContent and the method
                // returns before the analytics event.
                return;
            }

            if (response.HasFailed && response.HasCachedData)
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error),
                    response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));

            // Reached only after the delete succeeded and the reload returned data, whether fresh
            // or cached.
            LogAnalyticsEvent("Profile-Document-Delete");

            var filteredList = filterDocuments(response.Data);

            if (filteredList.Any())
            {
                DocumentList = new ObservableCollection<UserDocument>(filteredList);
                ChangeContentStatus(LoadingStatus.ShowContent);
            }
            else
            {
                ChangeContentStatus(LoadingStatus.NoContent);
            }
        }
        
        private async Task setPickerValues()
        {
            // Runs the full viewSetup again only when the navigation parameters contain the
            // "RefreshDocumentList" key. It reads the NavigationParameters property rather than
            // the argument given to OnNavigatedTo.
            if (NavigationParameters.ContainsKey("RefreshDocumentList"))
                if (NavigationParameters.ContainsKey("RefreshDocumentList")) await viewSetup();
        }

        private List<UserDocument> filterDocuments(List<UserDocument> documents)
        {
            // Starts empty, so null options or options with no type flag set both give an empty
            // result. The flags are checked in order and the first true one decides the filter.
            var filteredList = new List<UserDocument>();
            if (DocumentOptions != null)
            {
                // Both sides are upper-cased, so the match ignores case. For example, a Type of
                // "drivers" or "DRIVERS" both match "Drivers".
                if (DocumentOptions.IsDriversLicense)
                    filteredList = documents
                        .Where(x => x.Type.ToUpper().Equals("Drivers".ToUpper()))
                        .ToList();
                else if (DocumentOptions.IsGautrain)
                    filteredList = documents
                        .Where(x => x.Type.ToUpper().Equals("Gautrain".ToUpper()))
                        .ToList();
                else if (DocumentOptions.IsVaccination)
                    filteredList = documents
                        .Where(x => x.Type.ToUpper().Equals("Vaccinations".ToUpper()) ||
                                    x.Type.ToUpper().Equals("Vaccination".ToUpper()))
                        .ToList();
                else if (DocumentOptions.IsVisa)
                    filteredList = documents
                        .Where(x => x.Type.ToUpper().Equals("Visa".ToUpper()))
                        .ToList();
                else if (DocumentOptions.IsPassport)
                    filteredList = documents
                        .Where(x => x.Type.ToUpper().Equals("PASSPORT".ToUpper()))
                        .ToList();
                else if (DocumentOptions.IsGeneralType)
                    filteredList = documents
                        .Where(x =>
                            x.Type.ToUpper().Equals("GENERALPROFILE".ToUpper()) ||
                            x.Type.ToUpper().Equals("General".ToUpper()))
                        .ToList();

                // The three header colours are read from the resource dictionary once per call and
                // then shared by all documents in the loop.
                var colorGreen =
                    ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.GreenPrimary");
                var colorRed =
                    ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Crimson");
                var colorBlue =
                    ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.BluePrimary");

                foreach (var document in filteredList)
                {
                    // A document without an expiry is labelled "No Expiry" and coloured blue. A
                    // document with an expiry is compared against the local current time.
                    if (document.Expiry != null)
                    {
                        if (document.Expiry < DateTime.Now)
                        {
                            document.IsExpired = true;
                            document.ExpiredText = $"Expired";
                            document.ExpiredHeaderColor = colorRed;
                        }
                        else
                        {
                            document.IsExpired = false;
                            // A document still valid but expiring within one month of now is
                            // labelled "Valid - Expires Soon". For example, an expiry 15 days
                            // ahead is earlier than now plus one month, so it gets that label. An
                            // expiry 60 days ahead is labelled plain "Valid". Both are coloured
                            // green.
                            document.ExpiredText = document.Expiry < DateTime.Now.AddMonths(1)
                                ? "Valid - Expires Soon"
                                : "Valid";
                            document.ExpiredHeaderColor = colorGreen;
                        }
                    }
                    else
                    {
                        document.IsExpired = false;
                        document.ExpiredText =
                            $"No Expiry";
                        document.ExpiredHeaderColor = colorBlue;
                    }
                }

                // Sorting by "has expiry" descending puts dated documents before undated ones.
                // Within the dated group, the latest expiry comes first, and documents with no
                // expiry end up at the bottom.
                filteredList = filteredList.OrderByDescending(d => d.Expiry != null).ThenByDescending(d => d.Expiry)
                    .ToList();
            }

            return filteredList;
        }
        
        /// <summary>
        /// The base handler runs first, and then setPickerValues decides whether the list has to be
        /// reloaded.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            await setPickerValues();
        }
    }
}
