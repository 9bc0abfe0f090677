/*
 * Holds the bindable settings for a Syncfusion calendar picker: date bounds, the current single
 * date or ranges, the selection mode and dates to block out. Each setter goes through Prism's
 * SetProperty, so PropertyChanged is raised only when the new value differs from the old one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Prism.Mvvm;
using Syncfusion.SfCalendar.XForms;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.CalendarPicker
{
    public class CalendarPickerOptions : BindableBase
    {
        private DateTime? _maximumDate;
        public DateTime? MaximumDate
        {
            get => _maximumDate;
            set => SetProperty(ref _maximumDate, value);
        }

        private DateTime? _minimumDate;
        public DateTime? MinimumDate
        {
            get => _minimumDate;
            set => SetProperty(ref _minimumDate, value);
        }

        private DateTime? _selectedDate;
        public DateTime? SelectedDate
        {
            get => _selectedDate;
            set => SetProperty(ref _selectedDate, value);
        }

        /// <summary>
        /// Replacing the collection raises PropertyChanged; adding or removing ranges is reported
        /// only through the collection's own CollectionChanged event.
        /// </summary>
        private ObservableCollection<SelectionRange> _selectedRanges;
        public ObservableCollection<SelectionRange> SelectedRanges
        {
            get => _selectedRanges;
            set => SetProperty(ref _selectedRanges, value);
        }

        private SelectionRange _selectedRange;

        public SelectionRange SelectedRange
        {
            get => _selectedRange;
            set => SetProperty(ref _selectedRange, value);
        }

        public SelectionMode SelectionMode
        {
            get => _selectionMode;
            set => SetProperty(ref _selectionMode, value);
        }

        /// <summary>
        /// This is the only field given a default; every other field here starts null.
        /// </summary>
        private SelectionMode _selectionMode = SelectionMode.SingleSelection;

        /// <summary>
        /// Unlike SelectedRanges, this is a plain List, so changes made inside it raise no
        /// notification; assign a new list to make bindings refresh.
        /// </summary>
        private List<DateTime> _blockedOutDates;

        public List<DateTime> BlockedOutDates
        {
            get => _blockedOutDates;
            set => SetProperty(ref _blockedOutDates, value);
        }
    }
}
