// Stands in for the renderer of CollectionView of the Android platform of Xamarin.Forms
// (Xamarin.Forms.Platform.Android). No native list exists here: the header and one view per item,
// made from the item template (or its selector) with the item as binding context, become the
// list's logical children, remade when the items change. A tap on an item's view selects it, as a
// touch on a row does where the list lets the user select.
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    internal static class ItemsViews
    {
        private static readonly ConditionalWeakTable<ItemsView, object> Shown = new ConditionalWeakTable<ItemsView, object>();

        /// <summary>Shows the list's rows the first time the list comes onto a page.</summary>
        public static void Show(Element element)
        {
            if (!(element is ItemsView list) || Shown.TryGetValue(list, out _))
            {
                return;
            }

            Shown.Add(list, list);
            void watchItems()
            {
                if (list.ItemsSource is INotifyCollectionChanged items)
                {
                    items.CollectionChanged += (sender, e) => { if (sender == list.ItemsSource) MakeRows(list); };
                }
            }

            list.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(ItemsView.ItemsSource))
                {
                    watchItems();
                }

                if (e.PropertyName == nameof(ItemsView.ItemsSource) || e.PropertyName == nameof(ItemsView.ItemTemplate) || e.PropertyName == nameof(StructuredItemsView.Header))
                {
                    MakeRows(list);
                }
            };
            watchItems();
            MakeRows(list);
        }

        private static void MakeRows(ItemsView list)
        {
            foreach (var old in ((IElementController)list).LogicalChildren.ToList())
            {
                list.RemoveLogicalChild(old);
            }

            if ((list as StructuredItemsView)?.Header is View header)
            {
                list.AddLogicalChild(header);
            }

            foreach (var item in list.ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>())
            {
                if (!(list.ItemTemplate?.SelectDataTemplate(item, list).CreateContent() is View row))
                {
                    continue;
                }

                row.BindingContext = item;
                if (list is SelectableItemsView selectable && selectable.SelectionMode == SelectionMode.Single)
                {
                    row.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => selectable.SelectedItem = item) });
                }

                list.AddLogicalChild(row);
            }
        }
    }
}
