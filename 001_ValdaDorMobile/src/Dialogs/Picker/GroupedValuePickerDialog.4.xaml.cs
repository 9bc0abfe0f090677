/*
 * Builds, in code, the header view for each group of the grouped picker: a rounded green frame
 * holding the group's key on the left and two icon labels on the right. Both icons bind to the
 * group's IsExpand value, one directly and one through the InverseVisibilityValueConverter
 * resource. Styles, colours and that converter are read from the application's resources each time
 * a header is built.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Dialogs.Picker
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GroupedValuePickerDialog : Frame
	{
		private sealed partial class GroupHeaderTemplate
		{
			/// <summary>
			/// Each call creates a new view tree, so every header gets its own labels rather than
			/// sharing instances.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var keyLabel = new Label
				{
					HorizontalOptions = LayoutOptions.StartAndExpand,
					Style = (Style)Prism.PrismApplicationBase.Current.Resources["ValdaDor.Mobile.Controls.Label.SubHeading"],
					TextColor = (Color)Prism.PrismApplicationBase.Current.Resources["ValdaDor.Color.White"],
					VerticalOptions = LayoutOptions.Center,
					VerticalTextAlignment = TextAlignment.Center
				};
				// The binding sets no source, so "Key" is resolved against the header's binding
				// context, the group item.
				keyLabel.SetBinding(Label.TextProperty, new Xamarin.Forms.Binding { Path = "Key" });

				var expandedIcon = new Label
				{
					HorizontalOptions = LayoutOptions.EndAndExpand,
					Style = (Style)Prism.PrismApplicationBase.Current.Resources["ValdaDor.Icons.TextInputLayout.Primary"],
					Text = "\uf077",
					TextColor = (Color)Prism.PrismApplicationBase.Current.Resources["ValdaDor.Color.White"],
					VerticalOptions = LayoutOptions.Center,
					VerticalTextAlignment = TextAlignment.Center
				};
				// This icon is shown while IsExpand is true.
				expandedIcon.SetBinding(VisualElement.IsVisibleProperty, new Xamarin.Forms.Binding { Path = "IsExpand" });

				var collapsedIcon = new Label
				{
					HorizontalOptions = LayoutOptions.EndAndExpand,
					Style = (Style)Prism.PrismApplicationBase.Current.Resources["ValdaDor.Icons.TextInputLayout.Primary"],
					Text = "\uf078",
					TextColor = (Color)Prism.PrismApplicationBase.Current.Resources["ValdaDor.Color.White"],
					VerticalOptions = LayoutOptions.Center,
					VerticalTextAlignment = TextAlignment.Center
				};
				// This uses the same IsExpand path, passed through the resource converter, so this
				// icon's visibility follows the converted value rather than IsExpand itself.
				collapsedIcon.SetBinding(VisualElement.IsVisibleProperty, new Xamarin.Forms.Binding { Path = "IsExpand", Converter = (IValueConverter)Prism.PrismApplicationBase.Current.Resources["InverseVisibilityValueConverter"] });

				// The frame has zero margin and padding, so the stack's padding of 15 horizontally
				// and 5 vertically is the only inset around the content.
				return new Frame
				{
					Margin = new Thickness(0),
					Padding = new Thickness(0),
					BackgroundColor = (Color)Prism.PrismApplicationBase.Current.Resources["ValdaDor.Color.GreenPrimary"],
					CornerRadius = 15,
					HasShadow = false,
					Content = new StackLayout
					{
						Margin = new Thickness(0),
						Padding = new Thickness(15,5),
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Orientation = StackOrientation.Horizontal,
						Children =
						{
							keyLabel,
							expandedIcon,
							collapsedIcon,
						},
					},
				};
			}
		}
	}
}
