/*
 * Holds the state of a Syncfusion SfCalendar picker: date bounds, a single selected date, selected
 * ranges, blacked-out dates and the selection mode (single by default). The constructor gives each
 * field a value and then calls setupProperties, which only runs the empty AddValidations, so
 * Validate has no rules and returns true.
 */
using System;
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using Syncfusion.SfCalendar.XForms;
using System.Collections.ObjectModel;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.General
{
    /// <summary>
    /// Calendar Picker context.
    /// </summary>
    public class CalendarPickerContext : BaseModelContext
    {
        #region Public members

        public DateTime? MaximumDate;
        public DateTime? MinimumDate;
        public DateTime? SelectedDate;
        public SelectionRange SelectedRange;
        public ObservableCollection<SelectionRange> SelectedRanges;
        public ObservableCollection<DateTime> BlackOutDates;
        public SelectionMode SelectionMode;

        public CalendarPickerContext()
        {
            // The three nullable dates start as default(DateTime), which is DateTime.MinValue, not
            // null, so a HasValue check on them is true right after construction.
            MaximumDate = default(DateTime);
            MinimumDate = default(DateTime);
            SelectedDate = default(DateTime);
            SelectedRange = new SelectionRange();
            SelectedRanges = new ObservableCollection<SelectionRange>();
            BlackOutDates = new ObservableCollection<DateTime>();
            SelectionMode = SelectionMode.Single;

            setupProperties();
        }

        #endregion

        #region Private members

        private void setupProperties()
        {
            AddValidations();
        }

        #endregion

        #region Public members

        public override void AddValidations()
        {
        }

        public override bool Validate()
        {
            return true;
        }

        #endregion
    }
}
