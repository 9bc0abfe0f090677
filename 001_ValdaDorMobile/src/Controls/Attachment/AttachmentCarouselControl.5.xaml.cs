/*
 * Shows a list of attachments as a swipeable carousel, with previous and next buttons and a page
 * count label. A list assigned to AttachmentsByCategory sets whether the button bar and page count
 * show. The constructor listens to the inner CollectionView. When its ItemsSource changes, the
 * handler resets the buttons and the label and copies the items into AttachmentsByCategory. When
 * its Position changes, the handler refreshes the label and the buttons. The two click handlers
 * scroll one item at a time. Each one also relabels the caption Label of the item shown and
 * rebinds the visibility of both buttons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ValdaDor.Mobile.Extensions;
using ValdaDor.Mobile.Models.DataModels.Attachments;
using ValdaDor.Mobile.Repository.Utilities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Controls.Attachment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttachmentCarouselControl : ContentView
    {
        /// <summary>
        /// The callback runs only when a new list is assigned. Adding items to or removing items
        /// from the current list does not run it. The property is TwoWay by default, so a XAML
        /// binding with no mode given writes assignments back to its source.
        /// </summary>
        public static BindableProperty AttachmentsByCategoryProperty = BindableProperty.Create(nameof(AttachmentsByCategory), typeof(List<ValdaDor.Mobile.Platform.Models.DataModels.Attachments.Attachment>), typeof(AttachmentCarouselControl), default(List<ValdaDor.Mobile.Platform.Models.DataModels.Attachments.Attachment>), BindingMode.TwoWay, null, AttachmentCarouselControlChanged);


        public List<ValdaDor.Mobile.Platform.Models.DataModels.Attachments.Attachment> AttachmentsByCategory
        {
            get => (List<ValdaDor.Mobile.Platform.Models.DataModels.Attachments.Attachment>)GetValue(AttachmentsByCategoryProperty);
            set => SetValue(AttachmentsByCategoryProperty, value);
        }

        /// <summary>
        /// Ignores values that are not a List of Attachment, such as null. In that case the flags
        /// keep their last values.
        /// </summary>
        private static void AttachmentCarouselControlChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is AttachmentCarouselControl attachmentCategoryControl && newValue is List<ValdaDor.Mobile.Platform.Models.DataModels.Attachments.Attachment> attachmentPanel)
            {
                // Chained assignment gives both flags the same value. With 0 or 1 items both are
                // false. With 2 or more both are true.
                attachmentCategoryControl.ShowPageCount = attachmentCategoryControl.ShowButtonBar = attachmentPanel.Count > 1;
            }
        }

        /// <summary>
        /// Set by the AttachmentsByCategory callback and by the ItemsSource handler, both from the
        /// item count.
        /// </summary>
        public static BindableProperty ShowButtonBarProperty = BindableProperty.Create(nameof(ShowButtonBar), typeof(bool), typeof(AttachmentCarouselControl), default(bool), BindingMode.TwoWay, null);

        public bool ShowButtonBar
        {
            get => (bool)GetValue(ShowButtonBarProperty);
            set => SetValue(ShowButtonBarProperty, value);
        }

        /// <summary>
        /// Kept equal to ShowButtonBar by every assignment in this class.
        /// </summary>
        public static BindableProperty ShowPageCountProperty = BindableProperty.Create(nameof(ShowPageCount), typeof(bool), typeof(AttachmentCarouselControl), default(bool), BindingMode.TwoWay, null);

        public bool ShowPageCount
        {
            get => (bool)GetValue(ShowPageCountProperty);
            set => SetValue(ShowPageCountProperty, value);
        }

        /// <summary>
        /// Never written by this class, so it stays false unless a consumer sets or binds it.
        /// </summary>
        public static BindableProperty ShowDeleteButtonProperty = BindableProperty.Create(nameof(ShowDeleteButton), typeof(bool), typeof(AttachmentCarouselControl), default(bool), BindingMode.TwoWay, null);


        public bool ShowDeleteButton
        {
            get => (bool)GetValue(ShowDeleteButtonProperty);
            set => SetValue(ShowDeleteButtonProperty, value);
        }

        /// <summary>
        /// Bindable property used to set the x-axis position to translate to
        /// </summary>
        public static readonly BindableProperty SwipeXProperty = BindableProperty.Create(nameof(SwipeX), typeof(double), typeof(AttachmentCarouselControl), 0.0);

        /// <summary>
        /// Gets or sets the x-axis position to translate to
        /// </summary>
        public double SwipeX
        {
            get => (double)GetValue(SwipeXProperty);
            set => SetValue(SwipeXProperty, value);
        }

        /// <summary>
        /// Bindable property used to set the y-axis position to translate to
        /// </summary>
        public static readonly BindableProperty SwipeYProperty = BindableProperty.Create(nameof(SwipeY), typeof(double), typeof(AttachmentCarouselControl), 0.0);

        /// <summary>
        /// Gets or sets the y-axis position to translate to
        /// </summary>
        public double SwipeY
        {
            get => (double)GetValue(SwipeYProperty);
            set => SetValue(SwipeYProperty, value);
        }

        /// <summary>
        /// Bindable property used to set the animation length for the swipe action
        /// </summary>
        public static readonly BindableProperty SwipeAnimationLengthProperty = BindableProperty.Create(nameof(SwipeAnimationLength), typeof(uint), typeof(AttachmentCarouselControl), 500U);

        /// <summary>
        /// Gets or sets the animation length for the swipe action
        /// </summary>
        public uint SwipeAnimationLength
        {
            get => (uint)GetValue(SwipeAnimationLengthProperty);
            set => SetValue(SwipeAnimationLengthProperty, value);
        }

        /// <summary>
        /// Bindable property used to set the easing animation length for the swipe action
        /// </summary>
        public static readonly BindableProperty SwipeAnimationEasingFuncProperty = BindableProperty.Create(nameof(SwipeAnimationEasingFunc), typeof(Easing), typeof(AttachmentCarouselControl), Easing.Linear);

        /// <summary>
        /// Gets or sets the easing animation length for the swipe action
        /// </summary>
        public Easing SwipeAnimationEasingFunc
        {
            get => (Easing)GetValue(SwipeAnimationEasingFuncProperty);
            set => SetValue(SwipeAnimationEasingFuncProperty, value);
        }

        /// <summary>
        /// Registered under the name OverflowMenuItemsSource, which differs from the field name.
        /// That name is the one bindings resolve.
        /// </summary>
        public static BindableProperty OverflowMenuItemsProperty = BindableProperty.Create(nameof(OverflowMenuItemsSource), typeof(IEnumerable<ToolbarItem>), typeof(AttachmentCarouselControl), null);

        public IEnumerable<ToolbarItem> OverflowMenuItemsSource
        {
            get => (IEnumerable<ToolbarItem>)GetValue(OverflowMenuItemsProperty);
            set => SetValue(OverflowMenuItemsProperty, value);
        }

        /// <summary>
        /// InitializeComponent must run first, because the named XAML elements used below are null
        /// before it. Any ItemsSource set while the XAML loads happens before the handler is
        /// attached, so the handler does not see it.
        /// </summary>
        public AttachmentCarouselControl()
        {
            InitializeComponent();

            AttachmentCollectionView.PropertyChanged += AttachmentsPropertyChanged;
            // Setting the control as its own BindingContext makes bindings with no explicit source
            // resolve against this control's bindable properties. A BindingContext from a parent
            // page is not inherited here.
            CategoryToolbarContainer.BindingContext = this;
            BindingContext = this;
        }

        /// <summary>
        /// Responds only to ItemsSource and Position changes raised by the CollectionView. Any
        /// other property name, or an ItemsSource that is not a List of Attachment, leaves the
        /// state as it was.
        /// </summary>
        private void AttachmentsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is CollectionView)
            {
                if (e.PropertyName == nameof(CollectionView.ItemsSource))
                {
                    var itemsSource = AttachmentCollectionView.ItemsSource as List<ValdaDor.Mobile.Platform.Models.DataModels.Attachments.Attachment>;
                    if (itemsSource == null)
                    {
                        return;
                    }
                    // A new source always starts at the first item. With 3 items, Decrease is
                    // hidden and Increase is shown. With 1 item, both are hidden.
                    ShowPageCount = ShowButtonBar = itemsSource.Count > 1;
                    if (itemsSource.Count <= 1)
                    {
                        DecreaseButton.IsVisible = IncreaseButton.IsVisible = false;
                    }
                    else if (itemsSource.Count >= 2)
                    {
                        DecreaseButton.IsVisible = false;
                        IncreaseButton.IsVisible = true;
                    }
                    // The label binds to an anonymous object, so it does not update on its own.
                    // Each change replaces the object, giving a 1-based Value. For example,
                    // Position 0 with 3 items gives "1" of "3".
                    PageCountLabel.BindingContext = new
                    {
                        Value = AttachmentCollectionView.Position + 1,
                        Count = itemsSource.Count
                    };

                    // An existing list is refilled in place, so the caller's reference sees the
                    // new items without a reassignment. The change callback does not run for this
                    // path.
                    if (AttachmentsByCategory != null)
                    {
                        AttachmentsByCategory.Clear();
                        itemsSource.ForEach((e) =>
                        {
                            AttachmentsByCategory.Add(e);
                        });
                    }
                    else
                    {

                        // Assigning here runs the change callback, which sets the two flags again
                        // from the same count.
                        AttachmentsByCategory = itemsSource;
                    }
                }
                else if (e.PropertyName == nameof(CollectionView.Position))
                {
                    var itemsSource = AttachmentCollectionView.ItemsSource as List<ValdaDor.Mobile.Platform.Models.DataModels.Attachments.Attachment>;
                    if (itemsSource == null)
                    {
                        return;
                    }
                    // A position change refreshes the label and the button visibility, so a swipe
                    // keeps both in step with the item shown.
                    PageCountLabel.BindingContext = new
                    {
                        Value = AttachmentCollectionView.Position + 1,
                        Count = itemsSource.Count
                    };
                    // Position 0 of 3 hides Decrease. Position 2 of 3 hides Increase. A middle
                    // position shows both.
                    DecreaseButton.IsVisible = AttachmentCollectionView.Position > 0;
                    IncreaseButton.IsVisible = AttachmentCollectionView.Position < itemsSource.Count - 1;
                }
            }
        }

        /// <summary>
        /// Moves one item forward. ElementAtOrDefault returns null past the end, so a click on the
        /// last item does nothing.
        /// </summary>
        private void IncreaseButton_Clicked(object sender, EventArgs e)
        {
            if (AttachmentCollectionView.ItemsSource is List<ValdaDor.Mobile.Platform.Models.DataModels.Attachments.Attachment> itemsSource)
            {
                int newPosition = AttachmentCollectionView.Position + 1;
                // This is the current item, not an index. Its RecKey and the current Position form
                // the ClassId used to find its caption Label.
                var currentPosition = itemsSource.ElementAtOrDefault(AttachmentCollectionView.Position);
                var nextItem = itemsSource.ElementAtOrDefault(newPosition);

                if (nextItem != null)
                {
                    AttachmentCollectionView.ScrollTo(newPosition, animate: true);
                    // Searches the whole visual tree for a Label whose ClassId is RecKey_position,
                    // for example "A12_1". The match must be exact.
                    var item = AttachmentCollectionView.GetVisualTreeDescendants().FirstOrDefault(d => d as Label !=null && d.ClassId != null && d.ClassId == currentPosition.RecKey + "_" + AttachmentCollectionView.Position) as Label;

                    if (item != null)
                    {
                        // Rewrites the found caption in place to show the next item. For example,
                        // moving from index 1 to 2 of 3 gives "name (3 of 3)".
                        item.BindingContext = new
                        {
                            FileName = $"{nextItem.CleanName} ({newPosition + 1} of {itemsSource.Count})",
                            LocalPath = nextItem.LocalPath
                        };
                        // Retags the Label with the next item's key and new index, so the next
                        // click can find it again.
                        item.ClassId = ($"{nextItem.RecKey}_{newPosition}");
                    }

                    // The path resolves to "IsVisible" and the source is a fixed anonymous object.
                    // The button's visibility is therefore set once from newPosition and does not
                    // follow later changes. Index 2 of 3 gives false.
                    var increaseButtonBinding = new Binding(IncreaseButton.GetType().GetProperty("IsVisible")?.Name, BindingMode.OneWay, null, null, null, new
                    {
                        Value = AttachmentCollectionView.Position,
                        Count = (AttachmentCollectionView.ItemsSource as List<ValdaDor.Mobile.Platform.Models.DataModels.Attachments.Attachment>).Count,
                        IsVisible = newPosition < itemsSource.Count - 1
                    });
                    IncreaseButton.SetBinding(Button.IsVisibleProperty, increaseButtonBinding);

                    // Moving forward always gives a newPosition of at least 1, so this binding
                    // makes Decrease visible.
                    var decreaseButtonBinding = new Binding(DecreaseButton.GetType().GetProperty("IsVisible")?.Name, BindingMode.OneWay, null, null, null, new
                    {
                        Value = AttachmentCollectionView.Position,
                        Count = (AttachmentCollectionView.ItemsSource as List<ValdaDor.Mobile.Platform.Models.DataModels.Attachments.Attachment>).Count,
                        IsVisible = newPosition > 0
                    });
                    DecreaseButton.SetBinding(Button.IsVisibleProperty, decreaseButtonBinding);
                }
            }
        }

        /// <summary>
        /// Mirrors IncreaseButton_Clicked in the other direction. On the first item newPosition is
        /// -1, ElementAtOrDefault returns null, and the click does nothing.
        /// </summary>
        private void DecreaseButton_Clicked(object sender, EventArgs e)
        {
            if (AttachmentCollectionView.ItemsSource is List<ValdaDor.Mobile.Platform.Models.DataModels.Attachments.Attachment> itemsSource)
            {
                int newPosition = AttachmentCollectionView.Position - 1;
                var currentPosition = itemsSource.ElementAtOrDefault(AttachmentCollectionView.Position);
                var previousItem = itemsSource.ElementAtOrDefault(newPosition);

                if (previousItem != null)
                {
                    AttachmentCollectionView.ScrollTo(newPosition, animate: true);
                    // Uses the same RecKey_position lookup as the forward handler, keyed on the
                    // item being left.
                    var item = AttachmentCollectionView.GetVisualTreeDescendants().FirstOrDefault(d => d as Label != null && d.ClassId != null && d.ClassId == currentPosition.RecKey + "_" + AttachmentCollectionView.Position) as Label;

                    if (item != null)
                    {
                        item.BindingContext = new
                        {
                            FileName = $"{previousItem.CleanName} ({newPosition + 1} of {itemsSource.Count})",
                            LocalPath = previousItem.LocalPath
                        };
                        // The Label takes the previous item's key and index. For example, moving
                        // from 1 to 0 tags it as "RecKey_0".
                        item.ClassId = ($"{previousItem.RecKey}_{newPosition}");
                    }

                    // Moving back always leaves newPosition below the last index, so Increase
                    // becomes visible. Going from index 1 to 0 also makes the decrease binding
                    // below false.
                    var increaseButtonBinding = new Binding(IncreaseButton.GetType().GetProperty("IsVisible")?.Name, BindingMode.OneWay, null, null, null, new
                    {
                        Value = AttachmentCollectionView.Position,
                        Count = (AttachmentCollectionView.ItemsSource as List<ValdaDor.Mobile.Platform.Models.DataModels.Attachments.Attachment>).Count,
                        IsVisible = newPosition < itemsSource.Count - 1
                    });
                    IncreaseButton.SetBinding(Button.IsVisibleProperty, increaseButtonBinding);

                    var decreaseButtonBinding = new Binding(DecreaseButton.GetType().GetProperty("IsVisible")?.Name, BindingMode.OneWay, null, null, null, new
                    {
                        Value = AttachmentCollectionView.Position,
                        Count = (AttachmentCollectionView.ItemsSource as List<ValdaDor.Mobile.Platform.Models.DataModels.Attachments.Attachment>).Count,
                        IsVisible = newPosition > 0
                    });
                    DecreaseButton.SetBinding(Button.IsVisibleProperty, decreaseButtonBinding);
                }
            }
        }
    }
}
