// Stands in for the calendar of Syncfusion.SfCalendar.XForms: a view that keeps the date range,
// blackout dates and the selected date or range that the picker binds, and refuses a selected
// date outside the range or on a blackout date. Nothing is drawn.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Syncfusion.SfCalendar.XForms
{
    /// <summary>How dates are picked; Single and Range are other names for the single and range modes.</summary>
    public enum SelectionMode
    {
        SingleSelection,
        RangeSelection,
        MultiRangeSelection,
        Single = SingleSelection,
        Range = RangeSelection
    }

    /// <summary>
    /// Only the month view is declared here. The Syncfusion calendar also has a year view.
    /// </summary>
    public enum ViewMode
    {
        MonthView
    }

    public enum BlackoutDatesViewMode
    {
        Default,
        Cross
    }

    /// <summary>A span of picked dates, from StartDate to EndDate.</summary>
    public class SelectionRange
    {
        public SelectionRange()
        {
        }

        public SelectionRange(DateTime startDate, DateTime endDate)
        {
            StartDate = startDate;
            EndDate = endDate;
        }

        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }

    public class MonthViewSettings
    {
        public Color BlackoutColor { get; set; }
        public Color CurrentMonthBackgroundColor { get; set; }
        public Color CurrentMonthTextColor { get; set; }
        public Color DateSelectionColor { get; set; }
        public string DayCellFontFamily { get; set; }
        public double DayFontSize { get; set; }
        public Color DisabledBackgroundColor { get; set; }
        public Color DisabledTextColor { get; set; }
        public Color HeaderBackgroundColor { get; set; }
        public Color PreviousMonthBackgroundColor { get; set; }
        public Color PreviousMonthTextColor { get; set; }
        public Color SelectedDayTextColor { get; set; }
        public Color TodayBorderColor { get; set; }
        public Color TodaySelectionBackgroundColor { get; set; }
        public Color TodaySelectionTextColor { get; set; }
        public Color TodayTextColor { get; set; }
        public Color WeekEndTextColor { get; set; }
    }

    public class SfCalendar : View
    {
        public static readonly BindableProperty MinDateProperty =
            BindableProperty.Create(nameof(MinDate), typeof(DateTime?), typeof(SfCalendar));
        public static readonly BindableProperty MaxDateProperty =
            BindableProperty.Create(nameof(MaxDate), typeof(DateTime?), typeof(SfCalendar));
        public static readonly BindableProperty MoveToDateProperty =
            BindableProperty.Create(nameof(MoveToDate), typeof(DateTime?), typeof(SfCalendar));
        public static readonly BindableProperty BlackoutDatesProperty =
            BindableProperty.Create(nameof(BlackoutDates), typeof(IList<DateTime>), typeof(SfCalendar));
        public static readonly BindableProperty BlackoutDatesViewModeProperty =
            BindableProperty.Create(nameof(BlackoutDatesViewMode), typeof(BlackoutDatesViewMode), typeof(SfCalendar), BlackoutDatesViewMode.Default);
        public static readonly BindableProperty SelectedDateProperty =
            BindableProperty.Create(nameof(SelectedDate), typeof(DateTime?), typeof(SfCalendar), null, BindingMode.TwoWay,
                coerceValue: (b, v) => ((SfCalendar)b).coerceSelectedDate((DateTime?)v));
        public static readonly BindableProperty SelectedRangeProperty =
            BindableProperty.Create(nameof(SelectedRange), typeof(SelectionRange), typeof(SfCalendar), null, BindingMode.TwoWay);
        public static readonly BindableProperty SelectionModeProperty =
            BindableProperty.Create(nameof(SelectionMode), typeof(SelectionMode), typeof(SfCalendar), SelectionMode.SingleSelection);
        public static readonly BindableProperty ShowNavigationButtonsProperty =
            BindableProperty.Create(nameof(ShowNavigationButtons), typeof(bool), typeof(SfCalendar), false);
        public static readonly BindableProperty ViewModeProperty =
            BindableProperty.Create(nameof(ViewMode), typeof(ViewMode), typeof(SfCalendar), ViewMode.MonthView);

        public DateTime? MinDate { get => (DateTime?)GetValue(MinDateProperty); set => SetValue(MinDateProperty, value); }
        public DateTime? MaxDate { get => (DateTime?)GetValue(MaxDateProperty); set => SetValue(MaxDateProperty, value); }

        /// <summary>The date whose month is shown.</summary>
        public DateTime? MoveToDate { get => (DateTime?)GetValue(MoveToDateProperty); set => SetValue(MoveToDateProperty, value); }
        public IList<DateTime> BlackoutDates { get => (IList<DateTime>)GetValue(BlackoutDatesProperty); set => SetValue(BlackoutDatesProperty, value); }
        public BlackoutDatesViewMode BlackoutDatesViewMode { get => (BlackoutDatesViewMode)GetValue(BlackoutDatesViewModeProperty); set => SetValue(BlackoutDatesViewModeProperty, value); }

        /// <summary>The picked date; a date before MinDate, after MaxDate or on a blackout date is refused.</summary>
        public DateTime? SelectedDate { get => (DateTime?)GetValue(SelectedDateProperty); set => SetValue(SelectedDateProperty, value); }
        public SelectionRange SelectedRange { get => (SelectionRange)GetValue(SelectedRangeProperty); set => SetValue(SelectedRangeProperty, value); }
        public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public bool ShowNavigationButtons { get => (bool)GetValue(ShowNavigationButtonsProperty); set => SetValue(ShowNavigationButtonsProperty, value); }
        public ViewMode ViewMode { get => (ViewMode)GetValue(ViewModeProperty); set => SetValue(ViewModeProperty, value); }
        public MonthViewSettings MonthViewSettings { get; set; } = new MonthViewSettings();

        private DateTime? coerceSelectedDate(DateTime? date)
        {
            if (date == null)
                return null;
            var day = date.Value.Date;
            var refused = (MinDate != null && day < MinDate.Value.Date)
                          || (MaxDate != null && day > MaxDate.Value.Date)
                          || (BlackoutDates != null && BlackoutDates.Contains(day));
            return refused ? SelectedDate : date;
        }
    }
}
