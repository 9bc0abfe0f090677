/*
 * Defines a picker dialog frame whose layout comes from its paired XAML, plus a helper that builds
 * one value card in code. The card is a bordered 3x3 grid: an icon on the left, a heading with up
 * to two detail lines in the middle, and an arrow on the right. Its text and visibility bind by
 * property name to whatever BindingContext the card inherits. Every style is looked up by key in
 * the application resources, and a missing key leaves the default look.
 */
using Syncfusion.XForms.Border;
using ValdaDor.Mobile.Platform.Abstractions.MessageDialogs;
using ValdaDor.Mobile.Platform.Abstractions.Ratings.Dialogs;
using ValdaDor.Mobile.Platform.ViewModels.Dialogs.MessageDialogs;
using ValdaDor.Mobile.Platform.ViewModels.Dialogs.Pickers;
using ValdaDor.Mobile.Platform.ViewModels.Dialogs.Ratings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Dialogs.Picker
{
	/// <summary>
	/// The grouped value picker dialog displays the selectable values for a grouped multi-value picker.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GroupedValuePickerDialog : Frame
	{
		public GroupedValuePickerDialog()
		{
			// Loads the layout declared in the paired XAML; named elements from it are only usable
			// after this call.
			InitializeComponent();
		}

		/// <summary>
		/// Builds the card that shows a single selectable value.
		/// </summary>
		private static object CreateValueCell()
		{
			// FindStyle returns null for an unknown key, so the border then keeps its default
			// appearance instead of failing.
			var border = new SfBorder
			{
				Style = FindStyle("ValdaDor.Mobile.Controls.Card.Default.NoShadow")
			};

			var grid = new Grid
			{
				RowSpacing = 0d,
				Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.Spaced")
			};
			// Two Auto rows hold the heading and the detail lines, and the Star row absorbs any
			// extra height. The columns are an Auto icon column, a Star text column and a fixed
			// 30-unit arrow column.
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30d) });

			var iconLabel = new Label
			{
				HorizontalOptions = LayoutOptions.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				Style = FindStyle("ValdaDor.Icons.Label.Charcoal.Medium"),
				VerticalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center
			};
			Grid.SetRow(iconLabel, 0);
			// Spanning all three rows keeps the icon centred against the whole card height.
			Grid.SetRowSpan(iconLabel, 3);
			Grid.SetColumn(iconLabel, 0);
			// No source is given, so the "Icon" path resolves against the BindingContext the card
			// inherits.
			iconLabel.SetBinding(Label.TextProperty, new Binding("Icon"));
			grid.Children.Add(iconLabel);

			var headingLabel = new Label
			{
				Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.Heading")
			};
			Grid.SetRow(headingLabel, 0);
			Grid.SetColumn(headingLabel, 1);
			headingLabel.SetBinding(Label.TextProperty, new Binding("DisplayValue"));
			grid.Children.Add(headingLabel);

			var detailStack = new StackLayout
			{
				Margin = new Thickness(10d, 0d),
				Spacing = 0d,
				Style = FindStyle("ValdaDor.Mobile.Controls.Cells.SmallDetail.StackLayout")
			};
			Grid.SetRow(detailStack, 1);
			Grid.SetColumn(detailStack, 1);

			var secondLabel = new Label
			{
				Margin = new Thickness(0d),
				Padding = new Thickness(0d),
				Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.SmallDetail")
			};
			// When HasSecondDisplayValue is false the label is hidden. With zero stack spacing, it
			// then takes no room.
			secondLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasSecondDisplayValue"));
			secondLabel.SetBinding(Label.TextProperty, new Binding("SecondDisplayValue"));
			detailStack.Children.Add(secondLabel);

			var thirdLabel = new Label
			{
				Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.SmallDetail")
			};
			thirdLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasThirdDisplayValue"));
			thirdLabel.SetBinding(Label.TextProperty, new Binding("ThirdDisplayValue"));
			detailStack.Children.Add(thirdLabel);

			grid.Children.Add(detailStack);

			var arrowLabel = new Label
			{
				Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.RightAngle"),
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			Grid.SetRow(arrowLabel, 0);
			Grid.SetRowSpan(arrowLabel, 3);
			// The arrow sits in the fixed 30-unit column and spans every row, so it stays
			// vertically centred.
			Grid.SetColumn(arrowLabel, 2);
			grid.Children.Add(arrowLabel);

			border.Content = grid;
			return border;
		}

		private static Style FindStyle(string key)
		{
			object value = null;
			// With no current Application or Resources the null-conditional skips the lookup, and
			// value stays null.
			Application.Current?.Resources?.TryGetValue(key, out value);
			// A resource under the key that is not a Style also yields null.
			return value as Style;
		}
	}
}
