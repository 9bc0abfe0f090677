/*
 * Builds the card that a carousel shows for each receipt attachment, and tints a Skia canvas from
 * the attachment's status. When the binding context becomes an OcrAttachmentViewModel, the status
 * colour is computed once and stored, and the paint handler fills the canvas with that stored
 * colour. The item template builds a new card in code for each item. Styles and colours are looked
 * up first in the control's own resources and then in the application's. Bindings inside the card
 * read LocalPath, DisplayStatus, IsDuplicate, Reason, IsSyncing and CleanName from the item.
 */
using System;
using Lottie.Forms;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using ValdaDor.Mobile.Controls.RowInfo;
using ValdaDor.Mobile.Repository.ViewModels.Receipts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Controls.Attachment
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AttachmentCarouselControl : ContentView
	{
		/// <summary>
		/// Colour used by the paint handler; it keeps its default value until a matching binding
		/// context arrives.
		/// </summary>
		private SKColor _backgroundColor;
		public AttachmentCarouselControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Each read returns a new DataTemplate, and that template calls CreateAttachmentItemView
		/// for every item it realizes, so no two cards share a view tree.
		/// </summary>
		private DataTemplate AttachmentItemTemplate => new DataTemplate(CreateAttachmentItemView);

		private void Canvas_OnPainting_Handler(object sender, SKPaintSurfaceEventArgs e)
		{
			// DstATop keeps existing pixels where the colour is opaque and fills the colour only
			// where the canvas is transparent. Nothing here forces a repaint, so a changed colour
			// shows on the next paint.
			e.Surface.Canvas.DrawColor(_backgroundColor, SKBlendMode.DstATop);
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			// Any other context type leaves the previously stored colour in place.
			if (BindingContext is OcrAttachmentViewModel attachment)
			{
				// A null DisplayStatus delegate falls back to opaque black. Otherwise the delegate
				// maps the status and the duplicate flag to the colour.
				_backgroundColor = attachment.DisplayStatus == null
					? SKColor.Parse("#000000")
					: attachment.DisplayStatus((TableRowStatus) attachment.Status, attachment.IsDuplicate);
			}
		}

		private object FindResource(string key)
		{
			// Resources is checked before Application.Current, so the control's own entries win
			// over application-wide ones with the same key.
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;

			return Application.Current != null && Application.Current.Resources.TryGetValue(key, out value)
				? value
				: null;
		}

		private Color FindColor(string key)
		{
			// A missing key, or a value that is not a Color, yields Color.Default instead of
			// throwing.
			return FindResource(key) is Color color ? color : Color.Default;
		}

		private object CreateAttachmentItemView()
		{
			// Rows are: 0 icon, 1 image (star, takes the leftover height), 2 auto with no child so
			// it collapses, 3 name, 4 hint at a fixed 20 units.
			var root = new Grid
			{
				Margin = new Thickness(0),
				Padding = new Thickness(10),
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
			root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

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
			root.Children.Add(iconLabel);

			var imageFrame = new Frame
			{
				Margin = new Thickness(2),
				Padding = new Thickness(0),
				CornerRadius = 10f,
				HasShadow = false,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				IsClippedToBounds = true
			};
			Grid.SetRow(imageFrame, 1);
			Grid.SetColumn(imageFrame, 0);

			var imageGrid = new Grid();
			imageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			imageGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			var imageSource = new FileImageSource();
			// The file path is bound per item, so the image follows the item's LocalPath.
			imageSource.SetBinding(FileImageSource.FileProperty, new Binding("LocalPath"));

			var receiptImage = new Image
			{
				Aspect = Aspect.AspectFill,
				BackgroundColor = FindColor("ValdaDor.Color.White"),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Source = imageSource
			};
			Grid.SetRow(receiptImage, 0);
			Grid.SetColumn(receiptImage, 0);
			imageGrid.Children.Add(receiptImage);

			// The bar shares row 0 with the image and is added after it, so it draws on top.
			// EndAndExpand pins it to the bottom edge, and the -1 bottom margin overlaps the frame
			// edge by one unit.
			var statusBar = new StackLayout
			{
				Margin = new Thickness(0, 0, 0, -1),
				Padding = new Thickness(30, 10),
				BackgroundColor = FindColor("ValdaDor.Color.TransparentMedium"),
				Orientation = StackOrientation.Horizontal,
				Spacing = 20,
				VerticalOptions = LayoutOptions.EndAndExpand
			};
			Grid.SetRow(statusBar, 0);
			Grid.SetColumn(statusBar, 0);

			var statusImage = new Image { HeightRequest = 40 };
			// If the converter resource is missing or of another type, the cast yields null and
			// the binding runs without a converter.
			var statusBinding = new MultiBinding
			{
				Converter = FindResource("ReceiptOcrStatusValueConverter") as IMultiValueConverter
			};
			statusBinding.Bindings.Add(new Binding("DisplayStatus"));
			statusBinding.Bindings.Add(new Binding("IsDuplicate"));
			statusImage.SetBinding(Image.SourceProperty, statusBinding);
			statusBar.Children.Add(statusImage);

			var reasonLabel = new Label
			{
				Padding = new Thickness(0),
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Style = FindResource("ValdaDor.Mobile.Controls.Label.SmallParagraph") as Style,
				TextColor = FindColor("ValdaDor.Color.White")
			};
			reasonLabel.SetBinding(Label.TextProperty, new Binding("Reason"));
			statusBar.Children.Add(reasonLabel);

			var syncFrame = new Frame
			{
				Margin = new Thickness(0),
				Padding = new Thickness(3.2),
				BackgroundColor = FindColor("ValdaDor.Color.GreenPrimary"),
				CornerRadius = 10f
			};
			// The spinner badge is shown only while the item's IsSyncing is true.
			syncFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSyncing"));

			var syncAnimation = new AnimationView
			{
				Margin = new Thickness(0, 0, 0, 0),
				HeightRequest = 35,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				Style = FindResource("ValdaDor.Mobile.Controls.Loading.Sync.White") as Style,
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = 35
			};
			syncFrame.Content = syncAnimation;
			statusBar.Children.Add(syncFrame);

			imageGrid.Children.Add(statusBar);
			imageFrame.Content = imageGrid;
			root.Children.Add(imageFrame);

			var nameLabel = new Label
			{
				Padding = new Thickness(0),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Style = FindResource("ValdaDor.Mobile.Controls.Label.SmallParagraph.Light") as Style
			};
			nameLabel.SetBinding(Label.TextProperty, new Binding("CleanName"));
			Grid.SetRow(nameLabel, 3);
			Grid.SetColumn(nameLabel, 0);
			root.Children.Add(nameLabel);

			var hintLabel = new Label
			{
				HorizontalOptions = LayoutOptions.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				Style = FindResource("ValdaDor.Mobile.Controls.Label.SmallParagraph") as Style,
				Text = "Tap to Update or View",
				VerticalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center
			};
			Grid.SetRow(hintLabel, 4);
			Grid.SetColumn(hintLabel, 0);
			root.Children.Add(hintLabel);

			return root;
		}
	}
}
