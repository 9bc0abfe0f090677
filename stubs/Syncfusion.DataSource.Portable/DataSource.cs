// Stands in for the data source of Syncfusion.DataSource.Portable: it takes a source collection
// and shapes it for display, sorted by its sort descriptors and grouped by its first group
// descriptor, and says when the shaped items change.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Syncfusion.DataSource.Extensions;

namespace Syncfusion.DataSource
{
    public enum LiveDataUpdateMode
    {
        Default,
        AllowDataShaping
    }

    public class SortDescriptor
    {
        public string PropertyName { get; set; }
        public ListSortDirection Direction { get; set; }
    }

    public class GroupDescriptor
    {
        public string PropertyName { get; set; }
    }

    public class DataSource
    {
        private IEnumerable _source;

        public DataSource()
        {
            SortDescriptors.CollectionChanged += (s, e) => refresh();
            GroupDescriptors.CollectionChanged += (s, e) => refresh();
        }

        public ObservableCollection<SortDescriptor> SortDescriptors { get; } = new ObservableCollection<SortDescriptor>();
        public ObservableCollection<GroupDescriptor> GroupDescriptors { get; } = new ObservableCollection<GroupDescriptor>();

        /// <summary>With AllowDataShaping, changes to the source collection are sorted and grouped again at once.</summary>
        public LiveDataUpdateMode LiveDataUpdateMode { get; set; }

        /// <summary>The collection to shape; the list that owns this data source hands its ItemsSource here.</summary>
        public IEnumerable Source
        {
            get => _source;
            set
            {
                if (_source is INotifyCollectionChanged oldObservable)
                    oldObservable.CollectionChanged -= onSourceChanged;
                _source = value;
                if (_source is INotifyCollectionChanged newObservable)
                    newObservable.CollectionChanged += onSourceChanged;
                refresh();
            }
        }

        /// <summary>The groups, in key order; empty when no group descriptor is set.</summary>
        public IReadOnlyList<GroupResult> Groups { get; private set; } = new List<GroupResult>();

        /// <summary>The items to show: each group followed by its items, or the sorted items when not grouped.</summary>
        public IReadOnlyList<object> DisplayItems { get; private set; } = new List<object>();

        /// <summary>Raised after the display items were built again.</summary>
        public event EventHandler DisplayItemsChanged;

        private void onSourceChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (LiveDataUpdateMode == LiveDataUpdateMode.AllowDataShaping)
                refresh();
        }

        private void refresh()
        {
            var items = sort(_source?.Cast<object>() ?? Enumerable.Empty<object>()).ToList();
            var groupBy = GroupDescriptors.FirstOrDefault()?.PropertyName;
            if (string.IsNullOrEmpty(groupBy))
            {
                Groups = new List<GroupResult>();
                DisplayItems = items;
            }
            else
            {
                Groups = items.GroupBy(x => valueOf(x, groupBy))
                    .Select(g => new GroupResult(g.Key, g.ToList()))
                    .OrderBy(g => g.Key, Comparer<object>.Default)
                    .ToList();
                DisplayItems = Groups.SelectMany(g => new object[] { g }.Concat(g.Items)).ToList();
            }
            DisplayItemsChanged?.Invoke(this, EventArgs.Empty);
        }

        private IEnumerable<object> sort(IEnumerable<object> items)
        {
            IOrderedEnumerable<object> ordered = null;
            foreach (var descriptor in SortDescriptors.Where(d => !string.IsNullOrEmpty(d.PropertyName)))
            {
                Func<object, object> key = x => valueOf(x, descriptor.PropertyName);
                var descending = descriptor.Direction == ListSortDirection.Descending;
                ordered = ordered == null
                    ? (descending ? items.OrderByDescending(key, Comparer<object>.Default) : items.OrderBy(key, Comparer<object>.Default))
                    : (descending ? ordered.ThenByDescending(key, Comparer<object>.Default) : ordered.ThenBy(key, Comparer<object>.Default));
            }
            return (IEnumerable<object>)ordered ?? items;
        }

        private static object valueOf(object item, string propertyName) =>
            item?.GetType().GetProperty(propertyName)?.GetValue(item);
    }
}
