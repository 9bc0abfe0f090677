/*
 * Packages what a calendar picker returned: the options it was opened with, plus the chosen date,
 * range and ranges, all passed through the constructor. SelectedDate and SelectedRange are fixed
 * after construction, while Options and SelectedRanges can be reassigned. The class is not
 * bindable, so no change notification is raised.
 */
using System;
using System.Collections.ObjectModel;
using Syncfusion.SfCalendar.XForms;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.CalendarPicker
{
    public class CalendarPickerResult
    {
        public CalendarPickerResult(CalendarPickerOptions options, DateTime? selectedDate, SelectionRange selectedRange, ObservableCollection<SelectionRange> selectedRanges)
        {
            Options = options;
            SelectedDate = selectedDate;
            SelectedRange = selectedRange;
            SelectedRanges = selectedRanges;
        }

        public CalendarPickerOptions Options { get; set; }
        public DateTime? SelectedDate { get; }
        public SelectionRange SelectedRange { get; }
        public ObservableCollection<SelectionRange> SelectedRanges { get; set; }
    }
}
