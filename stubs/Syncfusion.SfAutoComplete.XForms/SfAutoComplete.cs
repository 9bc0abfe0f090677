// Stands in for the auto-complete of Syncfusion.SfAutoComplete.XForms: an Entry with the list of
// suggestions it picks from. Picking one (setting SelectedItem) puts its display text in the
// entry and raises SelectionChanged. No suggestion list is drawn.
using System;
using System.Collections;
using Xamarin.Forms;

namespace Syncfusion.SfAutoComplete.XForms
{
    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(object value) => Value = value;

        /// <summary>The picked item.</summary>
        public object Value { get; }
    }

    public class SfAutoComplete : Entry
    {
        /// <summary>
        /// Only kept here: typing filters nothing. The Syncfusion control filters these items by
        /// the typed text to build its suggestions.
        /// </summary>
        public static readonly BindableProperty DataSourceProperty =
            BindableProperty.Create(nameof(DataSource), typeof(IEnumerable), typeof(SfAutoComplete));
        public static readonly BindableProperty DisplayMemberPathProperty =
            BindableProperty.Create(nameof(DisplayMemberPath), typeof(string), typeof(SfAutoComplete));
        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfAutoComplete));
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfAutoComplete), null, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SfAutoComplete)b).onSelectedItemChanged(n));

        /// <summary>The items suggestions are taken from.</summary>
        public IEnumerable DataSource { get => (IEnumerable)GetValue(DataSourceProperty); set => SetValue(DataSourceProperty, value); }
        public string DisplayMemberPath { get => (string)GetValue(DisplayMemberPathProperty); set => SetValue(DisplayMemberPathProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        private void onSelectedItemChanged(object item)
        {
            if (item != null)
            {
                var property = string.IsNullOrEmpty(DisplayMemberPath) ? null : item.GetType().GetProperty(DisplayMemberPath);
                Text = (property != null ? property.GetValue(item) : item)?.ToString();
            }
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(item));
        }
    }
}
