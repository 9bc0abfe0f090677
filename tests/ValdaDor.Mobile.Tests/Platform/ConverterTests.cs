/*
 * Checks the app's XAML value converters by calling Convert directly under the invariant culture,
 * and ConvertBack where a converter parses input. Single-value converters go through one helper,
 * and multi-value converters through another that passes the values as an array. The tests group
 * the converters by purpose: validation messages, visibility flags, amounts and dates, and the
 * converters that turn control events into the value a command receives. Each assertion pins one
 * input to its output, including null, empty and wrong-type inputs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ValdaDor.Mobile.Platform.Converters.Expense;
using ValdaDor.Mobile.Platform.Converters.General;
using ValdaDor.Mobile.Platform.Converters.Interactions;
using ValdaDor.Mobile.Platform.Converters.Validation;
using ValdaDor.Mobile.Platform.Converters.Visibility;
using ValdaDor.Mobile.Platform.Models.PlatformModels;
using ValdaDor.Mobile.Platform.Models.PlatformModels.PickerValue;
using Xamarin.Forms;
using Xunit;
using ListItemTapped = Syncfusion.ListView.XForms.ItemTappedEventArgs;
using ListItemType = Syncfusion.ListView.XForms.ItemType;
using SegmentSelectionChanged = Syncfusion.XForms.Buttons.SelectionChangedEventArgs;

namespace ValdaDor.Mobile.Tests.Platform
{
    public class ConverterTests
    {
        /// <summary>
        /// Fixes formatting and parsing, so "12.50" and "1,234.56" mean the same on any machine
        /// culture.
        /// </summary>
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        /// <summary>
        /// Bare bindable object used as a tap gesture's parameter; only its BindingContext matters
        /// to the picker converter.
        /// </summary>
        private sealed class Chip : BindableObject
        {
        }

        /// <summary>
        /// Passes object as the target type, and no parameter unless one is given.
        /// </summary>
        private static object convert(IValueConverter converter, object value, object parameter = null)
            => converter.Convert(value, typeof(object), parameter, Invariant);

        /// <summary>
        /// The parameter comes first so the values can follow as params; the target type is bool.
        /// </summary>
        private static object convert(IMultiValueConverter converter, object parameter, params object[] values)
            => converter.Convert(values, typeof(bool), parameter, Invariant);

        [Fact]
        public void Validation_converters_show_the_first_error_and_mark_required_labels()
        {
            var firstError = new FirstValidationErrorConverter();
            // Only the first message of a list is returned; an empty list or null gives null.
            Assert.Equal("Enter a name", convert(firstError, new List<string> { "Enter a name", "Too short" }));
            Assert.Null(convert(firstError, new List<string>()));
            Assert.Null(convert(firstError, null));

            var hasErrors = new FormErrorsEmptyToBoolValueConverter();
            Assert.Equal(true, convert(hasErrors, new List<string> { "Enter a name" }));
            Assert.Equal(false, convert(hasErrors, new List<string>()));
            // A plain string is not a list of errors, so it counts as none.
            Assert.Equal(false, convert(hasErrors, "Enter a name"));

            var required = new IsRequiredMultiValueConverter();
            // The values come in the order label, then flag: "Name" with true gives "Name *".
            Assert.Equal("Name *", convert(required, null, "Name", true));
            Assert.Equal("Name", convert(required, null, "Name", false));
            // The label must come before its flag to be marked.
            Assert.Equal(" *", convert(required, null, true, "Name"));
        }

        [Fact]
        public void Visibility_converters_follow_flags_counts_and_text()
        {
            var inverse = new InverseVisibilityValueConverter();
            // Booleans are inverted. For other values, null and the empty string give true, while
            // a non-empty string or any other object gives false.
            Assert.Equal(false, convert(inverse, true));
            Assert.Equal(true, convert(inverse, false));
            Assert.Equal(true, convert(inverse, null));
            Assert.Equal(true, convert(inverse, ""));
            Assert.Equal(false, convert(inverse, "https://logo"));
            Assert.Equal(false, convert(inverse, new object()));

            var badge = new IsBadgeVisibleConverter();
            // Numbers and numeric strings above zero show the badge; 0, "0", the empty string and
            // null hide it.
            Assert.Equal(true, convert(badge, 2));
            Assert.Equal(false, convert(badge, 0));
            Assert.Equal(true, convert(badge, "3"));
            Assert.Equal(false, convert(badge, "0"));
            Assert.Equal(false, convert(badge, ""));
            Assert.Equal(false, convert(badge, null));

            Assert.Equal(true, convert(new IsStringNotEmptyValueConverter(), "Lunch"));
            Assert.Equal(false, convert(new IsStringNotEmptyValueConverter(), ""));
            Assert.Equal(true, convert(new IsStringEmptyValueConverter(), null));
            Assert.Equal(true, convert(new StringToVisibilityConverter(), "Required"));
            Assert.Equal(false, convert(new StringToVisibilityConverter(), null));

            Assert.Equal(true, convert(new NotNullValueToBoolConverter(), new object()));
            Assert.Equal(false, convert(new NotNullValueToBoolConverter(), null));
            Assert.Equal(true, convert(new NullValueToBoolConverter(), null));
        }

        [Fact]
        public void Multi_value_visibility_combines_flags_or_matches_codes()
        {
            var any = new MultiVisibilityConverter();
            // With no parameter the flags are ORed. With a comma-separated parameter the values
            // are matched against its codes: FLZ is listed and shows, HK is not and hides.
            Assert.Equal(true, convert(any, null, false, true));
            Assert.Equal(false, convert(any, null, false, false));
            Assert.Equal(true, convert(any, "FLK,FLZ", "FLZ", "FLZ"));
            Assert.Equal(false, convert(any, "FLK,FLZ", "HK", "HK"));

            // Shown only while neither refreshing nor loading.
            var none = new InverseMultiVisibilityConverter();
            Assert.Equal(true, convert(none, null, false, false));
            Assert.Equal(false, convert(none, null, true, false));
            Assert.Equal(false, convert(none, null, false, true));
        }

        [Fact]
        public void Amount_converters_edit_show_and_hide_amounts()
        {
            // Formats with two decimals, so 12.5 gives "12.50"; null gives an empty string.
            var amount = new DecimalConverter();
            Assert.Equal("12.50", convert(amount, 12.5m));
            Assert.Equal(string.Empty, convert(amount, null));
            // ConvertBack accepts a thousands separator under the invariant culture; non-numeric
            // text and null become 0 instead of throwing.
            Assert.Equal(1234.56m, amount.ConvertBack("1,234.56", typeof(decimal), null, Invariant));
            Assert.Equal(0m, amount.ConvertBack("twelve", typeof(decimal), null, Invariant));
            Assert.Equal(0m, amount.ConvertBack(null, typeof(decimal), null, Invariant));

            var show = new ShowAmountValueConverter();
            // Any non-zero amount shows, negatives included; zero and null hide.
            Assert.Equal(true, convert(show, -3.2m));
            Assert.Equal(false, convert(show, 0m));
            Assert.Equal(false, convert(show, null));

            // Dates read as a two-digit day, a short month name and a four-digit year; null gives
            // an empty string.
            Assert.Equal("05 Mar 2026", convert(new DateTimeConverter(), new DateTime(2026, 3, 5)));
            Assert.Equal(string.Empty, convert(new DateTimeConverter(), null));
        }

        [Fact]
        public void Interaction_converters_hand_commands_the_item_and_not_the_event()
        {
            var claim = new object();
            // Returns the tapped record itself, the same instance; event args of any other kind
            // throw ArgumentException.
            Assert.Same(claim, convert(new ItemTappedEventArgsConverter(), new ListItemTapped(claim, ListItemType.Record, 0)));
            Assert.Throws<ArgumentException>(() => convert(new ItemTappedEventArgsConverter(), EventArgs.Empty));

            var gender = new Gender();
            var picker = new PickerItemTappedEventArgsConverter();
            Assert.Same(gender, convert(picker, new ListItemTapped(gender, ListItemType.Record, 1)));
            // A group header is not a value to pick.
            Assert.Null(convert(picker, new ListItemTapped("Group A", ListItemType.GroupHeader, 0)));
            Assert.Same(gender, convert(picker, new TappedEventArgs(new Chip { BindingContext = gender })));

            var property = new object();
            // The segment event becomes a SelectionChangeValue that carries the selected index (2)
            // and the converter parameter as Property.
            var selection = Assert.IsType<SelectionChangeValue>(convert(new SelectionChangedEventArgsConverter(), new SegmentSelectionChanged(2, "Multi-city"), property));
            Assert.Equal(2, selection.Index);
            Assert.Same(property, selection.Property);

            // Navigating args pass through unchanged, while the navigated converter rejects a
            // navigating event with ArgumentException.
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, "https://sso/?Status=SUCCESS");
            Assert.Same(navigating, convert(new WebNavigatingEventArgsConverter(), navigating));
            Assert.Throws<ArgumentException>(() => convert(new WebNavigatedEventArgsConverter(), navigating));
        }
    }
}
