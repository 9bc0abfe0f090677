/*
 * Drives a calendar picker dialog. On opening it reads a CalendarPickerOptions object from the
 * dialog parameters and copies its selection mode, blocked dates, preselected value and date
 * bounds into bindable properties. It then positions the calendar through DateToMoveTo. Before any
 * options arrive, the constructor seeds defaults of now and a window of fifty years either side.
 * The select command packs the date, range or range list that matches the options' mode into a
 * CalendarPickerResult and closes the dialog with it. The today command moves the view to now,
 * clamped to the bounds.
 */
using System;
using System.Collections.ObjectModel;
using Prism.Commands;
using Prism.Services;
using Prism.Services.Dialogs;
using Syncfusion.SfCalendar.XForms;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Models.ContextModels.General;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.CalendarPicker;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;

namespace ValdaDor.Mobile.Platform.ViewModels.Dialogs.Pickers
{
    public class CalendarPickerViewModel : ValdaDorDialogViewModelBase
    {
        private readonly IPageDialogService _pageDialogService;
        private readonly IKeyboardHelper _keyboardHelper;
        /// <summary>
        /// Single store for the picker state. The public date and selection properties pass its
        /// fields by reference to SetProperty, so the change notifications are raised by this view
        /// model.
        /// </summary>
        private readonly CalendarPickerContext _context;
        private CalendarPickerOptions _pickerOptions;
        /// <summary>
        /// Date the calendar view scrolls to. It is kept outside the context and only changes
        /// through the guarded DateToMoveTo setter.
        /// </summary>
        private DateTime? _dateToMoveTo;

        public CalendarPickerViewModel(
            IPageDialogService pageDialogService,
            IKeyboardHelper keyboardHelper)
        {
            _pageDialogService = pageDialogService;
            _keyboardHelper = keyboardHelper;
            _context = new CalendarPickerContext();
            GoToTodayClickCommand = new DelegateCommand(goToTodayAction);
            SelectDateClickCommand = new DelegateCommand(selectDateAction);

            setupDefaultContext();

            UseBackgroundMask = true;
            CanClose = true;
            CloseOnBackgroundTap = true;
        }

        private void setupDefaultContext()
        {
            // The bounds must be set before DateToMoveTo below, because that setter ignores any
            // value while MinimumDate or MaximumDate is still null.
            MaximumDate = DateTime.Now.AddYears(50);
            MinimumDate = DateTime.Now.AddYears(-50);
            SelectedDate = DateTime.Now;
            DateToMoveTo = DateTime.Now;
            SelectedRanges = new ObservableCollection<SelectionRange>();
        }

        public override async void OnDialogOpened(IDialogParameters parameters)
        {
            if (parameters.ContainsKey("CalendarOptions") &&
                parameters["CalendarOptions"] is CalendarPickerOptions options)
            {
                PickerOptions = options;

                SelectionMode = PickerOptions.SelectionMode;

                // Set Black Out Dates
                if (PickerOptions.BlockedOutDates?.Count > 0)
                {
                    // The dates are copied into a new collection, so later edits to the options
                    // list don't reach the calendar. A null or empty list leaves the current value
                    // in place.
                    BlackOutDates = new ObservableCollection<DateTime>(PickerOptions.BlockedOutDates);
                }

                // Set Dates
                if (SelectionMode == SelectionMode.SingleSelection)
                {
                    if (PickerOptions.SelectedDate.HasValue)
                    {
                        SelectedDate = PickerOptions.SelectedDate.Value;
                        DateToMoveTo = PickerOptions.SelectedDate.Value;
                    }
                }
                else if (SelectionMode == SelectionMode.RangeSelection)
                {
                    SelectedRange = PickerOptions.SelectedRange;
                    // With no preselected range, the view falls back to today.
                    DateToMoveTo = PickerOptions.SelectedRange?.StartDate ?? DateTime.Now;
                }
                else if (SelectionMode == SelectionMode.MultiRangeSelection)
                {
                    // Only a non-empty list replaces the empty default collection, and the view
                    // then opens at the first range's start date.
                    if (PickerOptions.SelectedRanges?.Count > 0)
                    {
                        SelectedRanges = PickerOptions.SelectedRanges;
                        DateToMoveTo = PickerOptions.SelectedRanges[0].StartDate;
                    }
                }

                // Set Max Min Dates
                if (PickerOptions.MaximumDate.HasValue)
                    MaximumDate = PickerOptions.MaximumDate.Value;

                // Each bound is overridden only when the options supply it; otherwise the
                // fifty-year default stays.
                if (PickerOptions.MinimumDate.HasValue)
                    MinimumDate = PickerOptions.MinimumDate.Value;

                _keyboardHelper.HideKeyboard();
            }
            else
            {
                // Without options the picker has no mode. The user is told, and once the alert's
                // await completes the dialog closes with no result parameters.
                await _pageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error),
                    LocalizationHelper.Localize(LocalizationKey.NoPickerTypeSelected),
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));

                LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - No Picker Type Selected");
                CloseDialogAction();
            }
        }

        private CalendarPickerOptions PickerOptions
        {
            get => _pickerOptions;
            set => SetProperty(ref _pickerOptions, value);
        }

        public DateTime? SelectedDate
        {
            get => _context.SelectedDate;
            set => SetProperty(ref _context.SelectedDate, value);
        }

        public DateTime? MinimumDate
        {
            get => _context.MinimumDate;
            set => SetProperty(ref _context.MinimumDate, value);
        }

        public DateTime? MaximumDate
        {
            get => _context.MaximumDate;
            set => SetProperty(ref _context.MaximumDate, value);
        }

        public DateTime? DateToMoveTo
        {
            get => _dateToMoveTo;
            set
            {
                // Comparisons on DateTime? are false when either side is null, so a null value or
                // an unset bound turns the assignment into a no-op. Example: with bounds of now
                // minus and plus fifty years, a value two days ago is stored, while one sixty
                // years ahead is ignored and the view stays put.
                if (value >= MinimumDate && value <= MaximumDate && value > DateTime.Now.AddYears(-200))
                    SetProperty(ref _dateToMoveTo, value);
            }
        }

        /// <summary>
        /// Private, so only this class reads it, when building the multi-range result.
        /// </summary>
        private ObservableCollection<SelectionRange> SelectedRanges
        {
            get => _context.SelectedRanges;
            set => SetProperty(ref _context.SelectedRanges, value);
        }

        public SelectionRange SelectedRange
        {
            get => _context.SelectedRange;
            set => SetProperty(ref _context.SelectedRange, value);
        }

        public SelectionMode SelectionMode
        {
            get => _context.SelectionMode;
            set => SetProperty(ref _context.SelectionMode, value);
        }

        public ObservableCollection<DateTime> BlackOutDates
        {
            get => _context.BlackOutDates;
            set => SetProperty(ref _context.BlackOutDates, value);
        }

        public DelegateCommand GoToTodayClickCommand { get; }
        public DelegateCommand SelectDateClickCommand { get; }

        /// <summary>
        /// Clamps today into the bounds before moving. Example: with MaximumDate three days ago,
        /// now is past it, so the view moves to MaximumDate. With both bounds null, neither
        /// comparison holds and the setter ignores the final assignment of now.
        /// </summary>
        private void goToTodayAction()
        {
            if (DateTime.Now >= MaximumDate)
            {
                DateToMoveTo = MaximumDate;
            }
            else if (DateTime.Now <= MinimumDate)
            {
                DateToMoveTo = MinimumDate;
            }
            else
                DateToMoveTo = DateTime.Now;
        }

        /// <summary>
        /// The mode is read from PickerOptions, not from the SelectionMode property. When no
        /// options were received, no branch matches and the dialog stays open. Each branch fills
        /// only the result slot for its mode, leaves the others null, and returns it under the
        /// SelectedCalendarResult key.
        /// </summary>
        private void selectDateAction()
        {
            // Single Date
            if (PickerOptions?.SelectionMode is SelectionMode.SingleSelection)
            {
                LoggingManager.Current
                    .AddActionBreadcrumb("Navigating To Previous Page - Selected Calendar Result");
                var parameters = new DialogParameters
                {
                    {
                        "SelectedCalendarResult",
                        new CalendarPickerResult(PickerOptions,
                            SelectedDate,
                            null,
                            null)
                    }
                };

                CloseDialogAction(parameters);
            }

            // Single From - To Date
            if (PickerOptions?.SelectionMode is SelectionMode.RangeSelection)
            {
                LoggingManager.Current
                    .AddActionBreadcrumb("Navigating To Previous Page - Selected Calendar Result");
                var parameters = new DialogParameters
                {
                    {
                        "SelectedCalendarResult",
                        new CalendarPickerResult(PickerOptions,
                            null,
                            SelectedRange,
                            null)
                    }
                };

                CloseDialogAction(parameters);
            }

            // Multiple From - To Dates
            if (PickerOptions?.SelectionMode is SelectionMode.MultiRangeSelection)
            {
                LoggingManager.Current
                    .AddActionBreadcrumb("Navigating To Previous Page - Selected Calendar Result");
                var parameters = new DialogParameters
                {
                    {
                        "SelectedCalendarResult",
                        new CalendarPickerResult(PickerOptions,
                            null, null, SelectedRanges)
                    }
                };

                CloseDialogAction(parameters);
            }
        }
    }
}
