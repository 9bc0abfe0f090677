/*
 * Defines a bindable content view that exposes two attachment collections, a selected item, an
 * attachment restore object and a sub-category lookup as bindable properties. It can also build a
 * card for one attachment in code. The card builder gets its styles and colours through
 * FindResource, which checks the control's own resources before the application's. It binds the
 * card's thumbnail and caption to ThumbnailPath and CleanName on whatever binding context the card
 * receives. Each property pairs a CLR wrapper with a static BindableProperty whose change callback
 * returns early when the new value is null.
 */
using Prism.Mvvm;
using System.Collections.ObjectModel;
using ValdaDor.Mobile.Platform.Models;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Controls.Attachment
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AttachmentCarouselControl : ContentView
	{
		public AttachmentCarouselControl() : base()
		{
			InitializeComponent();
			// Each instance gets its own collections here because the default value given to
			// BindableProperty.Create is one object shared by every control. Without these
			// assignments, items added through one control would show up in every other control
			// still holding the default.
			BindableAttachments = new ObservableCollection<LookUp>() { };
			RequiredAttachments = new ObservableCollection<LookUp>() { };

		}


		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

		}
		protected override void OnParentSet()
		{
			base.OnParentSet();

		}

		/// <summary>
		/// Resolves a key from the control's own Resources first, then from the current
		/// Application's, and returns null when neither has it or no application exists. Callers
		/// cast with as or is, so a missing key leaves the style or colour unset rather than
		/// throwing.
		/// </summary>
		private object FindResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var localValue))
				return localValue;
			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
				return appValue;
			return null;
		}

		/// <summary>
		/// Builds one attachment card as a single-column grid with four rows: icon, thumbnail, name
		/// and hint. Nothing is stored on the control, so each call returns a fresh, independent
		/// view tree.
		/// </summary>
		private View CreateAttachmentItem()
		{
			var grid = new Grid
			{
				Margin = new Thickness(0),
				Padding = new Thickness(10),
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			// Rows 0 and 2 size to their content. Row 1 takes all remaining height so the
			// thumbnail grows with the card, and row 3 is fixed at 20 units for the hint text.
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			var iconLabel = new Label
			{
				HorizontalOptions = LayoutOptions.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				Style = FindResource("ValdaDor.Icons.Label.Green") as Style,
				Text = "\uF03E",
				VerticalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center
			};
			Grid.SetRow(iconLabel, 0);
			Grid.SetColumn(iconLabel, 0);
			grid.Children.Add(iconLabel);

			var thumbnail = new Image
			{
				Aspect = Aspect.AspectFill,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			// The pattern match sets the background only when the resource exists and really is a
			// Color; otherwise the image keeps its default background.
			if (FindResource("ValdaDor.Color.White") is Color white)
				thumbnail.BackgroundColor = white;
			var thumbnailSource = new FileImageSource();
			// The file path comes from the ThumbnailPath property of the binding context. Binding
			// it instead of assigning a path lets the same card show whichever attachment it is
			// bound to.
			thumbnailSource.SetBinding(FileImageSource.FileProperty, "ThumbnailPath");
			thumbnail.Source = thumbnailSource;

			// Clipping to bounds together with the corner radius rounds the thumbnail's corners.
			// AspectFill crops the image so it fills the frame without leaving gaps.
			var thumbnailFrame = new Frame
			{
				Margin = new Thickness(2),
				Padding = new Thickness(0),
				CornerRadius = 10,
				HasShadow = false,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				IsClippedToBounds = true,
				Content = thumbnail
			};
			Grid.SetRow(thumbnailFrame, 1);
			Grid.SetColumn(thumbnailFrame, 0);
			grid.Children.Add(thumbnailFrame);

			var nameLayout = new StackLayout();
			Grid.SetRow(nameLayout, 2);
			Grid.SetColumn(nameLayout, 0);
			var nameLabel = new Label
			{
				Padding = new Thickness(0),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Style = FindResource("ValdaDor.Mobile.Controls.Label.SmallParagraph.Light") as Style
			};
			// The caption text is bound to CleanName on the binding context, the same context that
			// supplies ThumbnailPath.
			nameLabel.SetBinding(Label.TextProperty, "CleanName");
			nameLayout.Children.Add(nameLabel);
			grid.Children.Add(nameLayout);

			var hintLabel = new Label
			{
				HorizontalOptions = LayoutOptions.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				Style = FindResource("ValdaDor.Mobile.Controls.Label.SmallParagraph") as Style,
				Text = "Tap to Update or View",
				VerticalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center
			};
			Grid.SetRow(hintLabel, 3);
			Grid.SetColumn(hintLabel, 0);
			grid.Children.Add(hintLabel);

			return grid;
		}

		public ObservableCollection<LookUp> RequiredAttachments { get => GetValue(RequiredAttachmentsProperty) as ObservableCollection<LookUp>; set => SetValue(RequiredAttachmentsProperty, value); }

		#region RequiredAttachments BindableProperty

		/// <summary>
		/// These two collection properties use the default OneWay binding mode, unlike the TwoWay
		/// properties that follow.
		/// </summary>
		public static readonly BindableProperty RequiredAttachmentsProperty = BindableProperty.Create(nameof(RequiredAttachments), typeof(ObservableCollection<LookUp>), typeof(AttachmentCarouselControl), new ObservableCollection<LookUp>(), propertyChanged: (BindableObject bindableObject, object oldValue, object newValue) =>
			 {
				 if (bindableObject is AttachmentCarouselControl owner)
				 {
					 if (newValue is null)
						 return;
				 }
			 });
		#endregion

		public ObservableCollection<LookUp> BindableAttachments { get => GetValue(AttachmentsBindableProperty) as ObservableCollection<LookUp>; set => SetValue(AttachmentsBindableProperty, value); }

		#region BindableAttachments BindableProperty

		public static readonly BindableProperty AttachmentsBindableProperty = BindableProperty.Create(nameof(BindableAttachments), typeof(ObservableCollection<LookUp>), typeof(AttachmentCarouselControl), new ObservableCollection<LookUp>(), propertyChanged: (BindableObject bindableObject, object oldValue, object newValue) =>
		  {
			  if (bindableObject is AttachmentCarouselControl owner)
			  {
				  if (newValue is null)
					  return;
			  }
		  });
		#endregion
		public LookUp SelectedObject { get => GetValue(SelectedObjectBindableProperty) as LookUp; set => SetValue(SelectedObjectBindableProperty, value); }

		#region SelectedObject BindableProperty

		/// <summary>
		/// TwoWay by default, so a value set on the control flows back to the bound source without
		/// the binding having to request it. Attatchment and SubCategoriesLookUp below follow the
		/// same pattern.
		/// </summary>
		public static readonly BindableProperty SelectedObjectBindableProperty = BindableProperty.Create(nameof(SelectedObject), typeof(LookUp), typeof(AttachmentCarouselControl), null, defaultBindingMode: BindingMode.TwoWay, propertyChanged: (BindableObject bindableObject, object oldValue, object newValue) =>
		  {
			  if (bindableObject is AttachmentCarouselControl owner)
			  {
				  if (newValue is null)
					  return;
			  }
		  });
		#endregion

		public AttachmentRestore Attatchment { get => GetValue(AttatchmentProperty) as AttachmentRestore; set => SetValue(AttatchmentProperty, value); }

		#region Attatchment BindableProperty

		public static readonly BindableProperty AttatchmentProperty = BindableProperty.Create(nameof(Attatchment), typeof(AttachmentRestore), typeof(AttachmentCarouselControl), null, defaultBindingMode: BindingMode.TwoWay, propertyChanged: (BindableObject bindableObject, object oldValue, object newValue) =>
		{
			if (bindableObject is AttachmentCarouselControl owner)
			{
				if (newValue is null)
					return;
			}
		});
		#endregion

		public LookUp SubCategoriesLookUp { get => GetValue(SubCategoriesLookUpProperty) as LookUp; set => SetValue(SubCategoriesLookUpProperty, value); }

		#region SubCategoriesLookUp BindableProperty

		public static readonly BindableProperty SubCategoriesLookUpProperty = BindableProperty.Create(nameof(SubCategoriesLookUp), typeof(LookUp), typeof(AttachmentCarouselControl), null, defaultBindingMode: BindingMode.TwoWay, propertyChanged: (BindableObject bindableObject, object oldValue, object newValue) =>
		{
			if (bindableObject is AttachmentCarouselControl owner)
			{
				if (newValue is null)
					return;
			}
		});
		#endregion
	}
}
