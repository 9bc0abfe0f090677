/*
 * Runs a value-picker dialog. When it opens with a PickerOptionBase under "PickerOptions", it uses
 * the item type to choose a search mode (None, Filter or Search), a title, placeholder text and a
 * set of fetch and filter delegates, and it resolves the repository those delegates read from.
 * Each typed search term goes into a Subject, which is throttled, moved to the main thread and
 * handed to retrieveItemsAction; that method fills FilteredItemList and sets the loading status.
 * In single-select mode, tapping an item closes the dialog with "SelectedPickerResult". In
 * multi-select mode, taps collect items in SelectedItemList until the complete command returns
 * "SelectedMultiPickerResult". Dispose releases the subject and its throttled subscription.
 */
using Prism;
using Prism.Ioc;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Abstractions.Picker;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.Comparer;
using ValdaDor.Mobile.Platform.Models.ContextModels.General;
using ValdaDor.Mobile.Platform.Models.DataModels.Category;
using ValdaDor.Mobile.Platform.Models.DataModels.Comments;
using ValdaDor.Mobile.Platform.Models.DataModels.Company;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Trip;
using ValdaDor.Mobile.Platform.Models.DataModels.Google;
using ValdaDor.Mobile.Platform.Models.DataModels.Payment;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Air;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions;
using ValdaDor.Mobile.Platform.Models.PlatformModels.PickerValue;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using Xamarin.Forms;
using Gender = ValdaDor.Mobile.Platform.Models.PlatformModels.PickerValue.Gender;
using Time = ValdaDor.Mobile.Platform.Models.PlatformModels.General.Time;
using Title = ValdaDor.Mobile.Platform.Models.PlatformModels.PickerValue.Title;
using Traveller = ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared.Traveller;
using TravelType = ValdaDor.Mobile.Platform.Models.PlatformModels.PickerValue.TravelType;

namespace ValdaDor.Mobile.Platform.ViewModels.Dialogs.Pickers
{
    /// <summary>
    /// Class ValuePickerViewModel.
    /// Implements the <see cref="ValdaDorDialogViewModelBase" />.
    /// Implements the <see cref="System.IDisposable" />
    /// </summary>
    /// <seealso cref="ValdaDorDialogViewModelBase" />
    /// <seealso cref="System.IDisposable" />
    public class ValuePickerViewModel : ValdaDorDialogViewModelBase, IDisposable
    {
        /// <summary>
        /// The page dialog service
        /// </summary>
        private readonly IPageDialogService _pageDialogService;

        /// <summary>
        /// The context
        /// </summary>
        private readonly ValuePickerContext _context;

        /// <summary>
        /// The retrieve default item list function
        /// </summary>
        private Func<Task<ObservableCollection<IPickerValue>>> _retrieveDefaultItemListFunction;

        /// <summary>
        /// The retrieve item list function
        /// </summary>
        private Func<Task<ObservableCollection<IPickerValue>>> _retrieveItemListFunction;

        /// <summary>
        /// The retrieve item list query function
        /// </summary>
        private Func<string, Task<ObservableCollection<IPickerValue>>> _retrieveItemListQueryFunction;

        /// <summary>
        /// The filter item list function
        /// </summary>
        private Func<string, ObservableCollection<IPickerValue>> _filterItemListFunction;

        /// <summary>
        /// The searchdebounce duration
        /// </summary>
        private int _debounceDuration = 750; //0.75 seconds

        /// <summary>
        /// The search typing sequence event
        /// </summary>
        private IDisposable _searchTypingSequenceEvent;

        /// <summary>
        /// The search typing subject
        /// </summary>
        private readonly Subject<string> _searchTypingSubject = new Subject<string>();

        /// <summary>
        /// The expense repository
        /// </summary>
        private IExpenseRepository _expenseRepository = null;

        /// <summary>
        /// The approval repository
        /// </summary>
        private IApprovalRepository _approvalRepository = null;

        /// <summary>
        /// The search master repository
        /// </summary>
        private ISearchMasterRepository _searchMasterRepository = null;

        /// <summary>
        /// The search company repository
        /// </summary>
        private ISearchCompanyRepository _searchCompanyRepository = null;

        /// <summary>
        /// The search user repository
        /// </summary>
        private ISearchUserRepository _searchUserRepository = null;

        /// <summary>
        /// The search user company repository
        /// </summary>
        private ISearchUserCompanyRepository _searchUserCompanyRepository = null;

        /// <summary>
        /// The picker value repository
        /// </summary>
        private IPickerValueRepository _pickerValueRepository = null;

        /// <summary>
        /// The google repository
        /// </summary>
        private IGoogleRepository _googleRepository = null;

        /// <summary>
        /// The travel repository
        /// </summary>
        private ITravelRepository _travelRepository = null;

        /// <summary>
        /// The payment repository
        /// </summary>
        private IPaymentRepository _paymentRepository = null;

        /// <summary>
        /// The picker options
        /// </summary>
        private PickerOptionBase _pickerOptions;

        /// <summary>
        /// The search type
        /// </summary>
        private PickerSearchType _searchType;

        /// <summary>
        /// The allow empty search
        /// </summary>
        private bool _allowEmptySearch;

        /// <summary>
        /// The place holder text
        /// </summary>
        private string _placeHolderText = null;

        /// <summary>
        /// The is clear visible
        /// </summary>
        private bool _isClearVisible;

        /// <summary>
        /// The list margin
        /// </summary>
        private Thickness _listMargin;

        /// <summary>
        /// Initializes a new instance of the <see cref="ValuePickerViewModel" /> class.
        /// </summary>
        /// <param name="pageDialogService">The page dialog service.</param>
        public ValuePickerViewModel(IPageDialogService pageDialogService)
        {
            // The three commands are built in the constructor, so bindings have them before the
            // dialog opens. Item taps go to selectPickerValueAction, the clear button to
            // clearSearchValueAction, and the multi-select done button to completeSelectionAction.
            SelectPickerValueClickCommand = new Prism.Commands.DelegateCommand<IPickerValue>(selectPickerValueAction);
            ClearSearchValueClickCommand = new Prism.Commands.DelegateCommand(clearSearchValueAction);
            CompleteSelectionClickCommand = new Prism.Commands.DelegateCommand(completeSelectionAction);

            // Kept for every user-facing alert: the missing-options path in OnDialogOpened, the
            // selection checks, and the failure branch of each fetch delegate built in
            // setupSearchProperties.
            _pageDialogService = pageDialogService;

            // The context holds the backing fields for ItemList, FilteredItemList,
            // SelectedItemList and SearchTerm. Those properties pass the fields by ref to
            // SetProperty, so the view is notified when any of them is replaced.
            _context = new ValuePickerContext();

            // Base-class dialog flags: a mask is drawn behind the dialog, the dialog may be
            // closed, and tapping the mask closes it without a result.
            UseBackgroundMask = true;
            CanClose = true;
            CloseOnBackgroundTap = true;
        }

        /// <summary>
        /// Called when [dialog opened].
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        public override async void OnDialogOpened(IDialogParameters parameters)
        {
            //Check if the parameters were passed to the dialog and configure page accordingly
            if (parameters.ContainsKey("PickerOptions") && parameters["PickerOptions"] is PickerOptionBase options)
            {
                // PickerOptions has to be set before setupSearchProperties runs and before any
                // delegate is called. The delegates cast PickerOptions to a type-specific options
                // class and read DefaultList, FilterList and UseDefaultList from it.
                PickerOptions = options;

                // The delegates are built before their repository is resolved by the switch below.
                // This is fine because each lambda reads the repository field only when it is
                // called, and that happens later in this method or after the user types.
                setupSearchProperties(options.ItemType);

                // Only the repository for the requested item type is taken from the Prism
                // container; every other repository field stays null. Types with no case here,
                // such as PopulatedApprovalUsers, resolve nothing, because their delegates only
                // read PickerOptions.FilterList.
                switch (options.ItemType)
                {
                    case ValuePickerItemType.MasterBank:
                    case ValuePickerItemType.MasterCardType:
                    case ValuePickerItemType.MasterCompanyType:
                    case ValuePickerItemType.MasterCountry:
                    case ValuePickerItemType.MasterLoyaltyType:
                    case ValuePickerItemType.MasterMeal:
                    case ValuePickerItemType.MasterProvince:
                    case ValuePickerItemType.MasterExchangeRate:
                        // Master-data types (banks, card, company and loyalty types, countries,
                        // meals, provinces, exchange rates) all use the search-master repository.
                        // Only MasterExchangeRate queries it per search term; the rest load one
                        // list and filter it locally.
                        _searchMasterRepository = PrismApplicationBase.Current.Container.Resolve<ISearchMasterRepository>();
                        break;
                    case ValuePickerItemType.BusinessUnits:
                    case ValuePickerItemType.ExpenseBusinessUnits:
                    case ValuePickerItemType.TravelBusinessUnits:
                    case ValuePickerItemType.CompanyDetailsByName:
                    case ValuePickerItemType.CompanyDetailsByTypeAndName:
                    case ValuePickerItemType.CostCenters:
                    case ValuePickerItemType.CartItemCostCenters:
                    case ValuePickerItemType.CartCostCenters:
                        // Business units, company lookups and cost centers share the company
                        // search repository. Each delegate casts PickerOptions to its own options
                        // type to get company, business unit or type identifiers.
                        _searchCompanyRepository = PrismApplicationBase.Current.Container.Resolve<ISearchCompanyRepository>();
                        break;
                    case ValuePickerItemType.AllUsers:
                        _searchUserRepository = PrismApplicationBase.Current.Container.Resolve<ISearchUserRepository>();
                        break;
                    case ValuePickerItemType.UserByType:
                    case ValuePickerItemType.UserInCompanyByType:
                        // Both user-by-type variants read from the user-company repository and
                        // pass UserTypes from their options to it.
                        _searchUserCompanyRepository = PrismApplicationBase.Current.Container.Resolve<ISearchUserCompanyRepository>();
                        break;
                    case ValuePickerItemType.AddressType:
                    case ValuePickerItemType.Gender:
                    case ValuePickerItemType.Seat:
                    case ValuePickerItemType.TravelType:
                    case ValuePickerItemType.Title:
                    case ValuePickerItemType.ApprovalLimit:
                    case ValuePickerItemType.Time:
                        // Fixed option lists (address type, gender, seat, traveller type, title,
                        // approval limit, time) come from the picker value repository. Their
                        // delegates call it synchronously and wrap the result in a completed task.
                        _pickerValueRepository = PrismApplicationBase.Current.Container.Resolve<IPickerValueRepository>();
                        break;
                    case ValuePickerItemType.GooglePlaceSearch:
                        // Used twice: for the text search in Search mode, and again in
                        // selectPickerValueAction to load place details by PlaceId.
                        _googleRepository = PrismApplicationBase.Current.Container.Resolve<IGoogleRepository>();
                        break;
                    case ValuePickerItemType.FormOfPayment:
                    case ValuePickerItemType.TripsToLink:
                    case ValuePickerItemType.ExpenseCategory:
                        // Used for form of payment and trips to link (both Filter mode) and for
                        // expense categories (Search mode).
                        _expenseRepository = PrismApplicationBase.Current.Container.Resolve<IExpenseRepository>();
                        break;
                    case ValuePickerItemType.CartApprovers:
                        _approvalRepository = PrismApplicationBase.Current.Container.Resolve<IApprovalRepository>();
                        break;
                    case ValuePickerItemType.Travellers:
                    case ValuePickerItemType.Cabins:
                    case ValuePickerItemType.Airports:
                        // Travellers and cabins are searched per query, while airports are loaded
                        // once and filtered locally, unless PickerOptions.FilterList supplies
                        // them.
                        _travelRepository = PrismApplicationBase.Current.Container.Resolve<ITravelRepository>();
                        break;
                    case ValuePickerItemType.SettlementCards:
                        _paymentRepository = PrismApplicationBase.Current.Container.Resolve<IPaymentRepository>();
                        break;
                    case ValuePickerItemType.CompanyCardMessage:
                    case ValuePickerItemType.Comments:
                        PrismApplicationBase.Current.Container.Resolve<ICartCompanyRepository>();
                        break;
                }

                // In Filter mode the whole list is loaded once and filtered in memory, so the
                // throttle is set to zero. It must be changed before the subscription below is
                // built, because Throttle reads _debounceDuration only at that moment.
                if (SearchType == PickerSearchType.Filter)
                {
                    //Set 0 seconds
                    _debounceDuration = 0;

                    // Shows the loading state while the one-time list is fetched. The status is
                    // reset from the result count right after the await.
                    ChangeContentStatus(LoadingStatus.Loading);

                    if (_retrieveItemListFunction != null)
                    {
                        // ItemList becomes the source that _filterItemListFunction searches, and
                        // the full list shown for an empty query when UseDefaultList is false.
                        ItemList = await _retrieveItemListFunction();
                    }

                    // An empty fetch, including one that failed and already showed an alert, gives
                    // NoContent; otherwise ShowContent.
                    ChangeContentStatus(ItemList.Any() ? LoadingStatus.ShowContent : LoadingStatus.NoContent);
                }

                //Send the pre-selected Picker Option value to a secondary list to create the check UI
                if (PickerOptions.IsMultiSelect)
                {
                    // For multi-select pickers, items chosen earlier are copied into a new
                    // collection, so checks added or removed here change this list and not the
                    // collection held by the options. Only CartCostCenterOptions and
                    // TravellerOptions seed it. With other option types, SelectedItemList keeps
                    // whatever the context already holds.
                    if (PickerOptions is CartCostCenterOptions ccOptions) SelectedItemList = new ObservableCollection<IPickerValue>(ccOptions.CostCenters);
                    if (PickerOptions is TravellerOptions travellerOptions) SelectedItemList = new ObservableCollection<IPickerValue>(travellerOptions.Travellers);
                }

                // The list margin depends on the search mode: None gets a 20-unit top margin and
                // Filter and Search get none. An enum value outside these three throws
                // ArgumentOutOfRangeException, which escapes this async void method.
                switch (SearchType)
                {
                    case PickerSearchType.None:
                        ListMargin = new Thickness(0, 20, 0, 0);
                        break;
                    case PickerSearchType.Filter:
                        ListMargin = new Thickness(0, 0, 0, 0);
                        break;
                    case PickerSearchType.Search:
                        ListMargin = new Thickness(0, 0, 0, 0);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                //Debounce the Search, so we don't query every letter typed
                _searchTypingSequenceEvent = _searchTypingSubject.Throttle(TimeSpan.FromMilliseconds(_debounceDuration)).Subscribe(q => Device.BeginInvokeOnMainThread(() => retrieveItemsAction(q)));

                //Call General retrieve action - Empty or data  will be returned based on SearchType
                retrieveItemsAction("");

                // Just before this return, the empty initial retrieval gives the opening view:
                // None loads the default list, Filter shows DefaultList or ItemList, and Search
                // either sends a "" query when _allowEmptySearch is set or shows DefaultList or an
                // empty list. Returning here keeps the alert and close below for the failure path
                // only.
                return;
            }

            // Reached only when the parameters have no "PickerOptions" key or its value is not a
            // PickerOptionBase. The user is told no picker type was chosen, and the dialog then
            // closes.
            await _pageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), LocalizationHelper.Localize(LocalizationKey.NoPickerTypeSelected), LocalizationHelper.Localize(LocalizationKey.System_Ok));

            LoggingManager.Current.AddActionBreadcrumb($"Navigating To Previous Page - No Picker Type Selected");

            // Closing with null parameters means the caller gets neither a "SelectedPickerResult"
            // nor a "SelectedMultiPickerResult".
            CloseDialogAction(null);
        }

        /// <summary>
        /// Set the PageTitle
        /// </summary>
        /// <param name="pageTitle"></param>
        private void setPageTitle(string pageTitle = "")
        {
            // Null and empty both become "", so Title is never set to null. For example,
            // setPageTitle() with no argument clears the title.
            if (string.IsNullOrEmpty(pageTitle)) Title = "";
            else Title = pageTitle;
        }

        /// <summary>
        /// Gets or sets the item list.
        /// </summary>
        /// <value>The item list.</value>
        private ObservableCollection<IPickerValue> ItemList { get => _context.ItemList; set => SetProperty(ref _context.ItemList, value); }

        /// <summary>
        /// Gets or sets the filtered item list.
        /// </summary>
        /// <value>The filtered item list.</value>
        public ObservableCollection<IPickerValue> FilteredItemList { get => _context.FilteredItemList; set => SetProperty(ref _context.FilteredItemList, value); }

        /// <summary>
        /// Gets or sets the selected item list.
        /// </summary>
        /// <value>The selected item list.</value>
        public ObservableCollection<IPickerValue> SelectedItemList { get => _context.SelectedItemList; set => SetProperty(ref _context.SelectedItemList, value); }

        /// <summary>
        /// Gets or sets the place holder text.
        /// </summary>
        /// <value>The place holder text.</value>
        public string PlaceHolderText
        {
            get => _placeHolderText;
            set => SetProperty(ref _placeHolderText, value);
        }

        /// <summary>
        /// Gets or sets the is clear visible.
        /// </summary>
        /// <value>The is clear visible.</value>
        public bool IsClearVisible
        {
            // Set only from the SearchTerm setter, so the clear button is visible exactly when the
            // last term given was non-empty.
            get => _isClearVisible;
            set => SetProperty(ref _isClearVisible, value);
        }

        /// <summary>
        /// Gets or sets the search term.
        /// </summary>
        /// <value>The search term.</value>
        public string SearchTerm
        {
            get => _context.SearchTerm;
            // The order of steps matters: the clear-button state and the throttled query are
            // updated before the term is stored, so the query pipeline sees every assignment,
            // including clearSearchValueAction setting "".
            set
            {
                //Show/Hide the clear searchterm button
                IsClearVisible = !string.IsNullOrEmpty(value);

                // The trimmed term goes into the throttle, so with the 750 ms window only the last
                // value after 750 ms of no typing reaches retrieveItemsAction. For example, typing
                // " ab " sends "ab" while SearchTerm keeps the spaces. A null term stays null
                // because of ?. and the delegates turn it into "" with ?? "".
                _searchTypingSubject.OnNext(value?.Trim());

                // SetProperty skips notification when the value is unchanged. The subject has
                // already received the value above either way, so an unchanged term still runs a
                // query after the throttle.
                SetProperty(ref _context.SearchTerm, value);
            }
        }

        /// <summary>
        /// Gets or sets the margin.
        /// </summary>
        /// <value>The margin.</value>
        public Thickness ListMargin
        {
            get => _listMargin;
            // Assigned once in OnDialogOpened from the search mode; nothing else in this class
            // changes it.
            set => SetProperty(ref _listMargin, value);
        }

        /// <summary>
        /// Gets or sets the picker options.
        /// </summary>
        /// <value>The picker options.</value>
        public PickerOptionBase PickerOptions { get => _pickerOptions; private set => SetProperty(ref _pickerOptions, value); }

        /// <summary>
        /// Gets or sets the type of the search.
        /// </summary>
        /// <value>The type of the search.</value>
        public PickerSearchType SearchType { get => _searchType; set => SetProperty(ref _searchType, value); }

        /// <summary>
        /// Gets the select picker value click command.
        /// </summary>
        /// <value>The select picker value click command.</value>
        public Prism.Commands.DelegateCommand<IPickerValue> SelectPickerValueClickCommand { get; }

        /// <summary>
        /// Gets the clear search value click command.
        /// </summary>
        /// <value>The clear search value click command.</value>
        public Prism.Commands.DelegateCommand ClearSearchValueClickCommand { get; }

        /// <summary>
        /// Gets the complete selection click command. Used only when Multiselect is true
        /// </summary>
        /// <value>The complete selection click command.</value>
        public Prism.Commands.DelegateCommand CompleteSelectionClickCommand { get; }

        /// <summary>
        /// Retrieve Items Action.
        /// </summary>
        /// <param name="query">The query.</param>
        private async void retrieveItemsAction(string query)
        {
            // The method is async void, so any exception not caught here would escape to the
            // main-thread synchronization context. Faults from the fetch delegates, and invalid
            // casts inside the filter delegates, are caught below and logged with the item type
            // and query.
            try
            {
                // None mode ignores the query and reloads the default list on every call. If no
                // default delegate was set up, the status and list are left as they are.
                if (SearchType == PickerSearchType.None)
                {
                    if (_retrieveDefaultItemListFunction != null)
                    {
                        FilteredItemList = await _retrieveDefaultItemListFunction();
                        ChangeContentStatus(LoadingStatus.ShowContent);
                    }
                }
                else if (SearchType == PickerSearchType.Filter)
                {
                    //Local Filtered List
                    ObservableCollection<IPickerValue> items;

                    // An empty or null query skips filtering. UseDefaultList decides whether the
                    // full list shown is the caller's DefaultList or the ItemList fetched when the
                    // dialog opened.
                    if (string.IsNullOrEmpty(query))
                    {
                        items = PickerOptions.UseDefaultList ? PickerOptions.DefaultList : ItemList;
                    }
                    else
                    {
                        // With no filter delegate for this type, a non-empty query leaves the
                        // current list and status unchanged.
                        if (_filterItemListFunction == null) return;

                        // For example, a MasterCountry query "za" goes through the country filter,
                        // and the matching countries are copied into a fresh collection.
                        items = new ObservableCollection<IPickerValue>(_filterItemListFunction(query));
                    }

                    if (items.Any())
                    {
                        // The matches are copied into a new collection, so FilteredItemList is
                        // never the same instance as ItemList or DefaultList. Changes to the shown
                        // list therefore do not reach either source.
                        FilteredItemList = new ObservableCollection<IPickerValue>(items);
                        ChangeContentStatus(LoadingStatus.ShowContent);
                    }
                    else
                    {
                        FilteredItemList = new ObservableCollection<IPickerValue>();
                        ChangeContentStatus(LoadingStatus.NoContent);
                    }
                }
                else if (SearchType == PickerSearchType.Search)
                {
                    // Search mode shows the loading state for every call, including the
                    // empty-query branch, which resets it to ShowContent without a fetch.
                    ChangeContentStatus(LoadingStatus.Loading);

                    // A request is sent only for a non-empty query, or for any query when the type
                    // set _allowEmptySearch. For example, AllUsers with "" makes no call and falls
                    // to the else branch, while CostCenters with "" sends an empty search.
                    if (!string.IsNullOrEmpty(query) || _allowEmptySearch)
                    {
                        if (_retrieveItemListQueryFunction != null)
                        {
                            // Each delegate returns an empty collection on failure after showing
                            // its own alert, or when PickerOptions is not the options type it
                            // expects. Both cases end as NoContent below.
                            var onlineList = await _retrieveItemListQueryFunction(query);

                            if (onlineList.Any())
                            {
                                FilteredItemList = new ObservableCollection<IPickerValue>(onlineList);
                                ChangeContentStatus(LoadingStatus.ShowContent);
                            }
                            else
                            {
                                FilteredItemList = new ObservableCollection<IPickerValue>();
                                ChangeContentStatus(LoadingStatus.NoContent);
                            }
                        }
                    }
                    else
                    {
                        // Unlike the Filter branch, DefaultList is assigned directly here, not
                        // copied. Either branch reports ShowContent, even when the list shown is
                        // empty.
                        if (PickerOptions.UseDefaultList)
                        {
                            FilteredItemList = PickerOptions.DefaultList;
                        }
                        else
                        {
                            FilteredItemList = new ObservableCollection<IPickerValue>();
                        }

                        ChangeContentStatus(LoadingStatus.ShowContent);
                    }
                }
            }
            catch (Exception e)
            {
                // The log entry holds the item type and the raw query, so a failed fetch or cast
                // can be traced to the picker that raised it.
                LoggingManager.Current.SendError(e, null, new Dictionary<string, object> { { "Value Picker Details", $"Property: Type: {PickerOptions.ItemType} | Search Term: {query}" } });
            }
        }

        /// <summary>
        /// Selects the picker value action.
        /// </summary>
        /// <param name="item">The item.</param>
        private async void selectPickerValueAction(IPickerValue item)
        {
            // A null tap argument is ignored, so it never reaches the selection list or the dialog
            // result.
            if (item == null) return;

            // Multi-select keeps the dialog open and collects items. Each item is added at most
            // once, where equality means the same Id.
            if (PickerOptions.IsMultiSelect)
            {
                //Check Items exist
                if (SelectedItemList.Count > 0)
                {
                    //Add the item if it doesn't exist yet
                    if (!SelectedItemList.Any(x => x.Id == item.Id)) SelectedItemList.Add(item);
                }
                else
                {
                    // With nothing selected yet, there is nothing to compare against, so the item
                    // is added directly.
                    SelectedItemList.Add(item);
                }
            }
            else
            {
                //Google Address Only
                if (PickerOptions.ItemType == ValuePickerItemType.GooglePlaceSearch)
                {
                    //We get back the Google Search Results, which don't have the Details
                    //Make a new call to return the Details
                    if (!(item is GoogleSearchResult addressItem))
                    {
                        // Google search rows must be GoogleSearchResult to give a PlaceId. Any
                        // other item gets an alert, and the dialog stays open with no result.
                        await _pageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), LocalizationHelper.Localize(LocalizationKey.ValuePickerInvalidGoogleAddress), LocalizationHelper.Localize(LocalizationKey.System_Ok));
                        return;
                    }

                    // The search results do not carry place details, so the chosen row's PlaceId
                    // is looked up again. The returned detail object replaces the tapped item as
                    // the value sent back.
                    var googleResponse = await _googleRepository.GetPlaceById(addressItem.PlaceId);

                    // A failed detail lookup shows the repository's message, switches the view to
                    // NoContent and keeps the dialog open instead of returning a partial value.
                    if (googleResponse.HasFailed)
                    {
                        await _pageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), googleResponse.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                        ChangeContentStatus(LoadingStatus.NoContent);
                        return;
                    }

                    //Set the data back
                    item = googleResponse.Data;
                }

                LoggingManager.Current.AddActionBreadcrumb($"Navigating To Previous Page - Selected Value");

                //Navigate back
                var navParams = new DialogParameters();
                // The result carries the chosen value and the options the picker was opened with,
                // so the caller can tell which picker and item type produced it.
                navParams.Add("SelectedPickerResult", new PickerResult() { Value = item, Options = PickerOptions });

                CloseDialogAction(navParams);
            }
        }

        /// <summary>
        /// Completes selection action
        /// </summary>
        private async void completeSelectionAction()
        {
            // Completing needs at least one selected item. With none, an alert is shown and the
            // dialog stays open.
            if (SelectedItemList.Count == 0)
            {
                await _pageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), LocalizationHelper.Localize(LocalizationKey.ValuePickerMultiSelectCompleteError), LocalizationHelper.Localize(LocalizationKey.System_Ok));
                return;
            }

            LoggingManager.Current.AddActionBreadcrumb($"Navigating To Previous Page - Selected Value");

            //Navigate back
            var navParams = new DialogParameters();
            // ToList copies SelectedItemList into a new list, so later changes to the observable
            // collection do not change the result already handed back.
            navParams.Add("SelectedMultiPickerResult", new MultiPickerResult() { Values = SelectedItemList.ToList(), Options = PickerOptions });

            CloseDialogAction(navParams);
        }

        /// <summary>
        /// Clear Search Text.
        /// </summary>
        private void clearSearchValueAction()
        {
            // Assigning through the property, not the field, hides the clear button and pushes ""
            // into the throttle. After the debounce, retrieveItemsAction("") restores the
            // empty-query view for the current mode.
            SearchTerm = "";
        }

        /// <summary>
        /// Setups the search properties for each type.
        /// </summary>
        /// <param name="type">The type.</param>
        private void setupSearchProperties(ValuePickerItemType type)
        {
            #region Options Search

            // This first chain covers the fixed-option types, each using SearchType None and only
            // _retrieveDefaultItemListFunction. The second chain, which starts at MasterBank, runs
            // independently; none of these types appears there, so they match nothing in it.
            if (type == ValuePickerItemType.AddressType)
            {
                SearchType = PickerSearchType.None;
                setPageTitle("Select an Address Type");

                // The lambda reads _pickerValueRepository when it is called, which is after
                // OnDialogOpened has resolved it. A synchronous repository list is wrapped in
                // Task.FromResult to fit the async delegate signature.
                _retrieveDefaultItemListFunction = () =>
                {
                    var items = _pickerValueRepository.GetAddressTypeList();

                    var output = new ObservableCollection<IPickerValue>(items);
                    return Task.FromResult(output);
                };
            }
            else if (type == ValuePickerItemType.Gender)
            {
                SearchType = PickerSearchType.None;
                setPageTitle("Select a Gender");

                // Same pattern as address type: the gender list is fetched on each call in None
                // mode and copied into a new observable collection.
                _retrieveDefaultItemListFunction = () =>
                {
                    var items = _pickerValueRepository.GetGenderList();

                    var output = new ObservableCollection<IPickerValue>(items);
                    return Task.FromResult(output);
                };
            }
            else if (type == ValuePickerItemType.Seat)
            {
                SearchType = PickerSearchType.None;
                setPageTitle("Select a Seat Preference");

                _retrieveDefaultItemListFunction = () =>
                {
                    var items = _pickerValueRepository.GetSeatList();

                    var output = new ObservableCollection<IPickerValue>(items);
                    return Task.FromResult(output);
                };
            }
            else if (type == ValuePickerItemType.TravelType)
            {
                SearchType = PickerSearchType.None;
                setPageTitle("Select a Traveler Type");

                _retrieveDefaultItemListFunction = () =>
                {
                    var items = _pickerValueRepository.GetTravelTypeList();

                    var output = new ObservableCollection<IPickerValue>(items);
                    return Task.FromResult(output);
                };
            }
            else if (type == ValuePickerItemType.Title)
            {
                SearchType = PickerSearchType.None;
                setPageTitle("Select a Title");

                _retrieveDefaultItemListFunction = () =>
                {
                    var items = _pickerValueRepository.GetTitleList();

                    var output = new ObservableCollection<IPickerValue>(items);
                    return Task.FromResult(output);
                };
            }
            else if (type == ValuePickerItemType.Time)
            {
                SearchType = PickerSearchType.None;
                setPageTitle("Select a Time");

                // Time options come from the same repository; like the other None types there is
                // no placeholder, because no search term is used.
                _retrieveDefaultItemListFunction = () =>
                {
                    var items = _pickerValueRepository.GetTimeList();

                    var output = new ObservableCollection<IPickerValue>(items);
                    return Task.FromResult(output);
                };
            }
            else if (type == ValuePickerItemType.ApprovalLimit)
            {
                SearchType = PickerSearchType.None;
                setPageTitle("Select an Approval Limit");

                _retrieveDefaultItemListFunction = () =>
                {
                    var items = _pickerValueRepository.GetApprovalLimitList();

                    var output = new ObservableCollection<IPickerValue>(items);
                    return Task.FromResult(output);
                };
            }

            #endregion Options Search
            //Filter Search

            #region Filter Search

            if (type == ValuePickerItemType.MasterBank)
            {
                // The second if-chain starts here. For MasterBank, the Filter mode loads every
                // bank once through _retrieveItemListFunction, and later searches call
                // _filterItemListFunction against ItemList.
                SearchType = PickerSearchType.Filter;
                setPageTitle("Select a Bank");
                PlaceHolderText = "Filter by: Name or Branch Code";

                _retrieveItemListFunction = async () =>
                {
                    var response = await _searchMasterRepository.GetBanks(true);

                    // On success the data becomes the list. On failure the repository's
                    // UserMessage is shown and an empty list is returned, so OnDialogOpened
                    // reports NoContent.
                    if (response.IsSuccess)
                        return new ObservableCollection<IPickerValue>(response.Data);

                    await _pageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    return new ObservableCollection<IPickerValue>();
                };

                // Case-insensitive prefix match on Name or BranchCode. For example, query "ab"
                // keeps a bank named "Abc Bank". A null query becomes "", and every string starts
                // with "", so all items are kept. The cast throws if ItemList holds another type;
                // the caller catches and logs it.
                _filterItemListFunction = (query) =>
                {
                    var e = ItemList.Cast<MasterBank>();
                    return new ObservableCollection<IPickerValue>(e.Where(x => x.Name.ToLower().StartsWith(query?.ToLower() ?? "") || x.BranchCode.ToLower().StartsWith(query?.ToLower() ?? "")));
                };
            }

            #endregion Filter Search
            //Search Term

            #region Search Term

            else if (type == ValuePickerItemType.MasterExchangeRate)
            {
                // Exchange rates use Search mode with empty queries allowed, so the dialog fetches
                // the rate list for "" when it opens and again whenever the search is cleared.
                _allowEmptySearch = true;

                SearchType = PickerSearchType.Search;
                setPageTitle("Select a Currency");
                PlaceHolderText = "Filter by: Currency Name or Code";

                _retrieveItemListQueryFunction = async (query) =>
                {
                    // The term is passed to the repository on every throttled change; the second
                    // argument is fixed at false for this picker.
                    var response = await _searchMasterRepository.GetExchangeRates(query ?? "", false);

                    if (response.IsSuccess)
                        return new ObservableCollection<IPickerValue>(response.Data);

                    await _pageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    return new ObservableCollection<IPickerValue>();
                };
            }
            else if (type == ValuePickerItemType.MasterCardType)
            {
                SearchType = PickerSearchType.Filter;
                setPageTitle("Select a Card Type");
                PlaceHolderText = "Filter by: Card Type";

                _retrieveItemListFunction = async () =>
                {
                    var response = await _searchMasterRepository.GetCardTypes();

                    if (response.IsSuccess)
                        return new ObservableCollection<IPickerValue>(response.Data);

                    await _pageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    return new ObservableCollection<IPickerValue>();
                };

                _filterItemListFunction = (query) =>
                {
                    var e = ItemList.Cast<MasterCardType>();
                    // Prefix match on the card type's Value; for example "vi" keeps an entry whose
                    // Value starts with "Vi".
                    return new ObservableCollection<IPickerValue>(e.Where(x => x.Value.ToLower().StartsWith(query?.ToLower() ?? "")));
                };
            }
            else if (type == ValuePickerItemType.MasterCompanyType)
            {
                SearchType = PickerSearchType.Filter;
                setPageTitle("Select a Company Type");
                PlaceHolderText = "Filter by: Company Type Name";

                _retrieveItemListFunction = async () =>
                {
                    var response = await _searchMasterRepository.GetCompanyTypes();

                    if (response.IsSuccess)
                        return new ObservableCollection<IPickerValue>(response.Data);

                    await _pageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    return new ObservableCollection<IPickerValue>();
                };

                _filterItemListFunction = (query) =>
                {
                    var e = ItemList.Cast<MasterCompanyType>();
                    return new ObservableCollection<IPickerValue>(e.Where(x => x.Value.ToLower().StartsWith(query?.ToLower() ?? "")));
                };
            }
            else if (type == ValuePickerItemType.MasterCountry)
            {
                SearchType = PickerSearchType.Filter;
                setPageTitle("Select a Country");
                PlaceHolderText = "Filter by: Name, Dialing Code or Code";

                _retrieveItemListFunction = async () =>
                {
                    var response = await _searchMasterRepository.GetCountries();

                    if (response.IsSuccess)
                        return new ObservableCollection<IPickerValue>(response.Data);

                    await _pageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    return new ObservableCollection<IPickerValue>();
                };

                _filterItemListFunction = (query) =>
                {
                    var e = ItemList.Cast<MasterCountry>();
                    // A country matches when its DialingCode, Name or Code starts with the query,
                    // compared in lower case. For example, "+2" can match by dialing code while
                    // "za" matches by name or code.
                    return new ObservableCollection<IPickerValue>(e.Where(x => x.DialingCode.ToLower().StartsWith(query?.ToLower() ?? "") || x.Name.ToLower().StartsWith(query?.ToLower() ?? "") || x.Code.ToLower().StartsWith(query?.ToLower() ?? "")));
                };
            }
            else if (type == ValuePickerItemType.MasterLoyaltyType)
            {
                SearchType = PickerSearchType.Filter;
                setPageTitle("Select a Loyalty Type");
                PlaceHolderText = "Filter by: Vendor Name";

                _retrieveItemListFunction = async () =>
                {
                    var response = await _searchMasterRepository.GetLoyaltyProgrammes();

                    if (response.IsSuccess)
                        return new ObservableCollection<IPickerValue>(response.Data);

                    await _pageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    return new ObservableCollection<IPickerValue>();
                };

                _filterItemListFunction = (query) =>
                {
                    var e = ItemList.Cast<MasterLoyaltyType>();
                    // Loyalty programmes are matched only by VendorName prefix.
                    return new ObservableCollection<IPickerValue>(e.Where(x => x.VendorName.ToLower().StartsWith(query?.ToLower() ?? "")));
                };
            }
            else if (type == ValuePickerItemType.MasterMeal)
            {
                SearchType = PickerSearchType.Filter;
                setPageTitle("Select a Meal Type");
                PlaceHolderText = "Filter by: Meal Type";

                _retrieveItemListFunction = async () =>
                {
                    var response = await _searchMasterRepository.GetMeals();

                    if (response.IsSuccess)
                        return new ObservableCollection<IPickerValue>(response.Data);

                    await _pageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    return new ObservableCollection<IPickerValue>();
                };

                _filterItemListFunction = (query) =>
                {
                    var e = ItemList.Cast<MasterMeal>();
                    return new ObservableCollection<IPickerValue>(e.Where(x => x.Value.ToLower().StartsWith(query?.ToLower() ?? "")));
                };
            }
            else if (type == ValuePickerItemType.MasterProvince)
            {
                SearchType = PickerSearchType.Filter;
                setPageTitle("Select a Province Type");
                PlaceHolderText = "Filter by: Province Name";

                _retrieveItemListFunction = async () =>
                {
                    var response = await _searchMasterRepository.GetProvinces();

                    if (response.IsSuccess)
                        return new ObservableCollection<IPickerValue>(response.Data);

                    await _pageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    return new ObservableCollection<IPickerValue>();
                };

                _filterItemListFunction = (query) =>
                {
                    var e = ItemList.Cast<MasterProvince>();
                    // Provinces are matched only by the Province field's prefix.
                    return new ObservableCollection<IPickerValue>(e.Where(x => x.Province.ToLower().StartsWith(query?.ToLower() ?? "")));
                };
            }
            else if (type == ValuePickerItemType.BusinessUnits)
            {
                // The business-unit pickers differ only in post-filtering: this one returns every
                // unit the repository gives for the company and term.
                _allowEmptySearch = true;

                SearchType = PickerSearchType.Search;
                setPageTitle("Select a Business Unit");
                PlaceHolderText = "Search by: Business Unit Name";

                _retrieveItemListQueryFunction = async (query) =>
                {
                    var options = PickerOptions as BusinessUnitOptions;
                    // Options of the wrong type give an empty list without an alert or a
                    // repository call, and the view then shows NoContent.
                    if (options == null) return new ObservableCollection<IPickerValue>();

                    var response = await _searchCompanyRepository.SearchBusinessUnits(options.CompanyId, query ?? "");

                    if (response.IsSuccess)
                        return new ObservableCollection<IPickerValue>(response.Data);

                    await _pageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    return new ObservableCollection<IPickerValue>();
                };
            }
            else if (type == ValuePickerItemType.TravelBusinessUnits)
            {
                _allowEmptySearch = true;

                SearchType = PickerSearchType.Search;
                setPageTitle("Select a Business Unit");
                PlaceHolderText = "Search by: Business Unit Name";

                _retrieveItemListQueryFunction = async (query) =>
                {
                    var options = PickerOptions as BusinessUnitOptions;
                    if (options == null) return new ObservableCollection<IPickerValue>();

                    var response = await _searchCompanyRepository.SearchBusinessUnits(options.CompanyId, query ?? "");

                    if (response.Data != null)
                    {
                        // Keeps only travel units. RemoveAll drops a unit only when
                        // CompanyOperationType exists and IsTravel is false; a null operation type
                        // gives true through ?? true, so the unit is kept. For example, units
                        // {travel, expense-only, untyped} become {travel, untyped}.
                        response.Data.RemoveAll(x => !(x.CompanyOperationType?.IsTravel ?? true));

                        // The success check sits inside the null-Data test, so a null Data or a
                        // failed response both reach the alert and empty list below.
                        if (response.IsSuccess)
                            return new ObservableCollection<IPickerValue>(response.Data);
                    }

                    await _pageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    return new ObservableCollection<IPickerValue>();
                };
            }
            else if (type == ValuePickerItemType.ExpenseBusinessUnits)
            {
                _allowEmptySearch = true;

                SearchType = PickerSearchType.Search;
                setPageTitle("Select a Business Unit");
                PlaceHolderText = "Search by: Business Unit Name";

                _retrieveItemListQueryFunction = async (query) =>
                {
                    var options = PickerOptions as BusinessUnitOptions;
                    if (options == null) return new ObservableCollection<IPickerValue>();

                    var response = await _searchCompanyRepository.SearchBusinessUnits(options.CompanyId, query ?? "");

                    if (response.Data != null)
                    {
                        // Same rule as the travel variant, with IsExpense: untyped units are kept
                        // and units marked as not expense are dropped.
                        response.Data.RemoveAll(x => !(x.CompanyOperationType?.IsExpense ?? true));

                        if (response.IsSuccess)
                            return new ObservableCollection<IPickerValue>(response.Data);
                    }

                    await _pageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    return new ObservableCollection<IPickerValue>();
                };
            }
            else if (type == ValuePickerItemType.CostCenters)
            {
                _allowEmptySearch = true;

                SearchType = PickerSearchType.Search;
                setPageTitle("Select a Cost Center");
                PlaceHolderText = "Search by: Cost Center Name";

                _retrieveItemListQueryFunction = async (query) =>
                {
                    var options = PickerOptions as CostCenterOptions;
                    if (options == null) return new ObservableCollection<IPickerValue>();

                    // Cost-center search also passes ActiveType and RowLimit from the options, so
                    // the repository can restrict the rows returned.
                    var response = await _searchCompanyRepository.SearchCostCenters(options.CompanyId, options.BusinessUnitId, query ?? "", options.ActiveType, options.RowLimit);

                    if (response.IsSuccess)
                        return new ObservableCollection<IPickerValue>(response.Data);

                    await _pageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    return new ObservableCollection<IPickerValue>();
                };
            }
            else if (type == ValuePickerItemType.CartItemCostCenters ||
                type == ValuePickerItemType.CartCostCenters)
            {
                _allowEmptySearch = true;

                SearchType = PickerSearchType.Search;
                setPageTitle("Select a Cost Center");
                PlaceHolderText = "Search by: Cost Center Name";

                _retrieveItemListQueryFunction = async (query) =>
                {
                    var options = PickerOptions as CartCostCenterOptions;
                    if (options == null) return new ObservableCollection<IPickerValue>();

                    // Both cart cost-center types share this delegate and search by BusinessUnitId
                    // and term only. Multi-select pre-selection for them comes from
                    // CartCostCenterOptions.CostCenters in OnDialogOpened.
                    var response = await _searchCompanyRepository.SearchCartCostCenters(options.BusinessUnitId, query ?? "");

                    if (response.IsSuccess)
                        return new ObservableCollection<IPickerValue>(response.Data);

                    await _pageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    return new ObservableCollection<IPickerValue>();
                };
            }
            else if (type == ValuePickerItemType.CompanyDetailsByTypeAndName)
            {
                _allowEmptySearch = true;

                SearchType = PickerSearchType.Search;
                setPageTitle("Select a Company");
                PlaceHolderText = "Search by: Company Name";

                _retrieveItemListQueryFunction = async (query) =>
                {
                    var options = PickerOptions as CompanyDetailsByTypeAndNameOptions;
                    if (options == null) return new ObservableCollection<IPickerValue>();

                    // The company type comes from the options and the name from the query, so
                    // clearing the search lists all companies of that type.
                    var response = await _searchCompanyRepository.GetCompanyDetailsByTypeAndName(options.Type, query ?? "");

                    if (response.IsSuccess)
                        return new ObservableCollection<IPickerValue>(response.Data);

                    await _pageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    return new ObservableCollection<IPickerValue>();
                };
            }
            else if (type == ValuePickerItemType.CompanyDetailsByName)
            {
                _allowEmptySearch = true;

                SearchType = PickerSearchType.Search;
                setPageTitle("Select a Company");
                PlaceHolderText = "Search by: Company Name";

                _retrieveItemListQueryFunction = async (query) =>
                {
                    // Matches by name only, with no options needed; an empty term is sent as ""
                    // because empty search is allowed.
                    var response = await _searchCompanyRepository.GetCompanyDetailsByName(query ?? "");

                    if (response.IsSuccess)
                        return new ObservableCollection<IPickerValue>(response.Data);

                    await _pageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    return new ObservableCollection<IPickerValue>();
                };
            }
            else if (type == ValuePickerItemType.AllUsers)
            {
                // User searches need at least one character; an empty term shows DefaultList or an
                // empty list without calling the repository.
                _allowEmptySearch = false;

                SearchType = PickerSearchType.Search;
                setPageTitle("Select a User");
                PlaceHolderText = "Search by: User Name";

                _retrieveItemListQueryFunction = async (query) =>
                {
                    var response = await _searchUserRepository.SearchAllUsers(query ?? "");

                    if (response.IsSuccess)
                        return new ObservableCollection<IPickerValue>(response.Data);

                    await _pageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    return new ObservableCollection<IPickerValue>();
                };
            }
            else if (type == ValuePickerItemType.UserByType)
            {
                _allowEmptySearch = false;

                SearchType = PickerSearchType.Search;
                setPageTitle("Select a User");
                PlaceHolderText = "Search by: A user name";

                _retrieveItemListQueryFunction = async (query) =>
                {
                    var options = PickerOptions as UserByTypeOptions;
                    if (options == null) return new ObservableCollection<IPickerValue>();

                    // UserTypes from the options limit the results; the query narrows them by
                    // name.
                    var response = await _searchUserCompanyRepository.SearchUserByType(options.UserTypes, query ?? "");

                    if (response.IsSuccess)
                        return new ObservableCollection<IPickerValue>(response.Data);

                    await _pageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    return new ObservableCollection<IPickerValue>();
                };
            }
            else if (type == ValuePickerItemType.UserInCompanyByType)
            {
                _allowEmptySearch = false;

                SearchType = PickerSearchType.Search;
                setPageTitle("Select a User");
                PlaceHolderText = "Search by: A user name";

                _retrieveItemListQueryFunction = async (query) =>
                {
                    var options = PickerOptions as UserInCompanyByTypeOptions;
                    if (options == null) return new ObservableCollection<IPickerValue>();

                    // Same shape as UserByType but calls the company-scoped search with the
                    // options' UserTypes.
                    var response = await _searchUserCompanyRepository.SearchCompanyUsersByUserType(options.UserTypes, query ?? "");

                    if (response.IsSuccess)
                        return new ObservableCollection<IPickerValue>(response.Data);

                    await _pageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    return new ObservableCollection<IPickerValue>();
                };
            }
            else if (type == ValuePickerItemType.GooglePlaceSearch)
            {
                // Address search needs text. The rows returned here lack details;
                // selectPickerValueAction fetches the full place before returning it.
                _allowEmptySearch = false;

                SearchType = PickerSearchType.Search;
                setPageTitle("Search Google for an address");
                PlaceHolderText = "Search by: Street name";

                _retrieveItemListQueryFunction = async (query) =>
                {
                    var options = PickerOptions as GooglePlaceSearchOptions;
                    if (options == null) return new ObservableCollection<IPickerValue>();

                    // Latitude and Longitude from the options are sent with the term, so results
                    // can be weighted near that point.
                    var response = await _googleRepository.GetSearchResults(query ?? "", options.Latitude, options.Longitude);

                    if (response.IsSuccess)
                        return new ObservableCollection<IPickerValue>(response.Data);

                    await _pageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    return new ObservableCollection<IPickerValue>();
                };
            }
            else if (type == ValuePickerItemType.ExpenseCategory)
            {
                _allowEmptySearch = true;

                SearchType = PickerSearchType.Search;
                setPageTitle("Select a Category");
                PlaceHolderText = "Search by: Category Name or Code";

                _retrieveItemListQueryFunction = async (query) =>
                {
                    var options = PickerOptions as ExpenseCategoryOptions;
                    if (options == null) return new ObservableCollection<IPickerValue>();

                    // Flags from the options (advance, allowance, trip, general) pick which
                    // expense categories are returned for the business unit; the final argument is
                    // fixed at false.
                    var response = await _expenseRepository.GetExpenseCategories(options.BusinessUnitId, query ?? "", options.IsAdvance, options.IsAllowance, options.IsTripExpense, options.IsGeneralExpense, false);

                    if (response.IsSuccess)
                        return new ObservableCollection<IPickerValue>(response.Data);

                    await _pageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    return new ObservableCollection<IPickerValue>();
                };
            }
            else if (type == ValuePickerItemType.FormOfPayment)
            {
                SearchType = PickerSearchType.Filter;
                setPageTitle("Select a Form of Payment");
                PlaceHolderText = "Filter by: Card Description";

                _retrieveItemListFunction = async () =>
                {
                    var response = await _expenseRepository.GetFormOfPayment();

                    if (response.IsSuccess)
                    {
                        if (PickerOptions is FormOfPaymentOptions options)
                        {
                            // When the options turn them off, rows whose Type is FOREX or
                            // CORPCARD, compared upper-invariant, are removed before display. For
                            // example, a Type of "forex" is also dropped. With options of another
                            // type, every form of payment is kept.
                            if (options.ShowForex == false) response.Data = response.Data.Where(x => x.Type.ToUpperInvariant() != "FOREX").ToList();
                            if (options.ShowCorporateCard == false) response.Data = response.Data.Where(x => x.Type.ToUpperInvariant() != "CORPCARD").ToList();
                        }

                        return new ObservableCollection<IPickerValue>(response.Data);
                    }

                    await _pageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    return new ObservableCollection<IPickerValue>();
                };

                _filterItemListFunction = (query) =>
                {
                    var e = ItemList.Cast<FormOfPayment>();
                    // Forms of payment are filtered by Description prefix only.
                    return new ObservableCollection<IPickerValue>(e.Where(x => x.Description.ToLower().StartsWith(query?.ToLower() ?? "")));
                };
            }
            else if (type == ValuePickerItemType.TripsToLink)
            {
                SearchType = PickerSearchType.Filter;
                setPageTitle("Select a Trip to Link");
                PlaceHolderText = "Filter by: Trip Name or Reference";

                _retrieveItemListFunction = async () =>
                {
                    var response = await _expenseRepository.GetTripsToLink();

                    if (response.IsSuccess)
                        return new ObservableCollection<IPickerValue>(response.Data);

                    await _pageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    return new ObservableCollection<IPickerValue>();
                };

                _filterItemListFunction = (query) =>
                {
                    var e = ItemList.Cast<ExpenseLinkedTrip>();
                    // A trip matches by Name or TripReference prefix, so a partial reference code
                    // finds it.
                    return new ObservableCollection<IPickerValue>(e.Where(x => x.Name.ToLower().StartsWith(query?.ToLower() ?? "") || x.TripReference.ToLower().StartsWith(query?.ToLower() ?? "")));
                };
            }
            else if (type == ValuePickerItemType.PopulatedApprovalUsers)
            {
                // Approvers come only from the list the caller passes in FilterList. No repository
                // is resolved for this type, and its filter matches any substring of Name, not
                // just a prefix.
                SearchType = PickerSearchType.Filter;
                setPageTitle("Select an Approver");
                PlaceHolderText = "Filter by: Approver Name";

                // A missing PickerOptions or FilterList gives an empty list, so the dialog opens
                // with NoContent.
                _retrieveItemListFunction = () => Task.FromResult(PickerOptions?.FilterList ?? new ObservableCollection<IPickerValue>());

                _filterItemListFunction = (query) =>
                {
                    var e = ItemList.Cast<Models.DataModels.Approvals.Flow.ApprovalUser>();
                    return new ObservableCollection<IPickerValue>(e.Where(x => x.Name.ToLower().Contains(query?.ToLower() ?? "")));
                };
            }
            else if (type == ValuePickerItemType.CartApprovers)
            {
                _allowEmptySearch = false;

                SearchType = PickerSearchType.Search;
                setPageTitle("Select a User");
                PlaceHolderText = "Search by: First Name, Last name, Email Address";

                _retrieveItemListQueryFunction = async (query) =>
                {
                    var options = PickerOptions as CartApproverSearchOptions;
                    if (options == null) return new ObservableCollection<IPickerValue>();

                    // The approver search is scoped by company, business unit, cart and the cart's
                    // cost centers, all taken from CartApproverSearchOptions, plus the typed term.
                    var response = await _approvalRepository.SearchApproversForCart(options.CompanyId, options.BusinessUnitId, options.CartId, options.CostCenters, query ?? "");

                    if (response.IsSuccess)
                        return new ObservableCollection<IPickerValue>(response.Data);

                    await _pageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    return new ObservableCollection<IPickerValue>();
                };
            }
            else if (type == ValuePickerItemType.Travellers)
            {
                _allowEmptySearch = true;

                SearchType = PickerSearchType.Search;
                setPageTitle("Select a Traveller");
                PlaceHolderText = "Search by: Name or Email Address";

                _retrieveItemListQueryFunction = async (query) =>
                {
                    // Travellers are searched remotely per term. In multi-select mode, those
                    // already chosen arrive through TravellerOptions and are copied into
                    // SelectedItemList when the dialog opens.
                    var response = await _travelRepository.SearchTravellers(query ?? "");

                    if (response.IsSuccess)
                        return new ObservableCollection<IPickerValue>(response.Data);

                    await _pageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    return new ObservableCollection<IPickerValue>();
                };
            }
            else if (type == ValuePickerItemType.Cabins)
            {
                _allowEmptySearch = true;

                SearchType = PickerSearchType.Search;
                setPageTitle("Select a Cabin Type");
                PlaceHolderText = "Search by: Cabin name";

                _retrieveItemListQueryFunction = async (query) =>
                {
                    // Cabin types are searched per term through the travel repository; an empty
                    // term is sent as "".
                    var response = await _travelRepository.SearchCabins(query ?? "");

                    if (response.IsSuccess)
                        return new ObservableCollection<IPickerValue>(response.Data);

                    await _pageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    return new ObservableCollection<IPickerValue>();
                };
            }
            else if (type == ValuePickerItemType.Airports)
            {
                _allowEmptySearch = true;

                // Airports use Filter mode even though _allowEmptySearch is set; that flag is read
                // only by the Search branch of retrieveItemsAction.
                SearchType = PickerSearchType.Filter;
                setPageTitle("Select an Airport");
                PlaceHolderText = "Search by: Airport name, country or code";

                _retrieveItemListFunction = async () =>
                {
                    //Check if there is a pre-determined Filter List, rather use that
                    if (PickerOptions?.FilterList != null)
                    {
                        // A FilterList from the caller replaces the full airport fetch and is
                        // returned as the same instance, so ItemList then refers to the caller's
                        // collection.
                        return PickerOptions.FilterList;
                    }

                    var response = await _travelRepository.GetAllAirports();

                    if (response.IsSuccess)
                        return new ObservableCollection<IPickerValue>(response.Data);

                    await _pageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    return new ObservableCollection<IPickerValue>();
                };

                // An empty query returns nothing from this delegate; any non-empty query goes
                // through the three-stage ranking below.
                _filterItemListFunction = (query) =>
                {
                    //Return a blank list until something is typed
                    if (string.IsNullOrEmpty(query))
                    {
                        return new ObservableCollection<IPickerValue>();
                    }
                    else
                    {
                        // Matches are gathered in three stages: code contains the query, then name
                        // contains it, then country, city or country code contains it. Each later
                        // stage adds only entries MasterLocationComparer treats as new. Ordering
                        // by a bool puts false before true, so within each stage non-airports sort
                        // before airports. At most 35 entries are kept.
                        var e = ItemList.Cast<MasterLocation>().ToList();

                        var output = e.Where(x => x.Code.ToLower().Contains(query.ToLower()))
                            .OrderBy(x => x.Type == LocationType.Airport).ThenBy(x => x.Type == LocationType.City).ThenBy(x => x.Type == LocationType.Country)
                            .Union(e.Where(x => x.Name.ToLower().Contains(query.ToLower()))
                                .OrderBy(x => x.Type == LocationType.Airport).ThenBy(x => x.Type == LocationType.City), new MasterLocationComparer())
                            .Union(e.Where(x => x.Country.ToLower().Contains(query.ToLower()) || x.City.ToLower().Contains(query.ToLower()) || x.CountryCode.ToLower().Contains(query.ToLower()))
                                .OrderBy(x => x.Type == LocationType.Airport).ThenBy(x => x.Type == LocationType.City), new MasterLocationComparer())
                            .Take(35)
                            .ToList();

                        // The final list keeps every airport from those 35, in order, plus only
                        // the first city. Country entries and any further cities are dropped; for
                        // example, 30 airports, 4 cities and 1 country become 31 rows.
                        return new ObservableCollection<IPickerValue>(
                            output.Where(x => x.Type == LocationType.Airport)
                            .Union(output.Where(x => x.Type == LocationType.City).Take(1)));
                    }
                };
            }
            else if (type == ValuePickerItemType.SettlementCards)
            {
                _allowEmptySearch = true;

                SearchType = PickerSearchType.Filter;
                setPageTitle("Select a Settlement Card");
                PlaceHolderText = "Filter By: Holder Name, Number";

                _retrieveItemListFunction = async () =>
                {
                    // Settlement cards need SettlementCardSearchOptions. Without them no request
                    // is made and the list is empty.
                    var options = PickerOptions as SettlementCardSearchOptions;
                    if (options == null) return new ObservableCollection<IPickerValue>();

                    // Travellers and the include-inactive and include-expired flags from the
                    // options decide which cards the repository returns.
                    var response = await _paymentRepository.GetSettlementCardList(options.Travellers, options.IncludeInActive, options.IncludeExpired);

                    if (response.IsSuccess)
                        return new ObservableCollection<IPickerValue>(response.Data);

                    await _pageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    return new ObservableCollection<IPickerValue>();
                };

                _filterItemListFunction = (query) =>
                {
                    var e = ItemList.Cast<SettlementCard>();
                    // A card matches by CardHolder or CardNumber prefix, in lower case; for
                    // example "41" matches a number that starts with 41.
                    return new ObservableCollection<IPickerValue>(e.Where(x => x.CardHolder.ToLower().StartsWith(query?.ToLower() ?? "") || x.CardNumber.ToLower().StartsWith(query?.ToLower() ?? "")));
                };
            }
            else if (type == ValuePickerItemType.Comments)
            {
                _allowEmptySearch = true;

                SearchType = PickerSearchType.Filter;
                setPageTitle("Select an Option");
                PlaceHolderText = "Filter By: Value";

                // Comment choices come only from the caller's FilterList; null gives an empty list
                // and a NoContent view.
                _retrieveItemListFunction = () => Task.FromResult(PickerOptions?.FilterList ?? new ObservableCollection<IPickerValue>());

                _filterItemListFunction = (query) =>
                {
                    var e = ItemList.Cast<CommentDropDownValue>();
                    // Each CommentDropDownValue is matched on its Value prefix.
                    return new ObservableCollection<IPickerValue>(e.Where(x => x.Value.ToLower().StartsWith(query?.ToLower() ?? "")));
                };
            }

            #endregion Search Term
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            // The subject is disposed first, so no further terms are accepted. The subscription
            // exists only once OnDialogOpened has reached the throttle setup, so ?. covers a
            // dialog closed before that point.
            _searchTypingSubject.Dispose();
            _searchTypingSequenceEvent?.Dispose();
        }
    }
}
