/*
 * Code-behind for a page bound to CarListViewModel through its generic base page. It also defines
 * a data template whose items render as a crimson delete button with an icon and label.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Car;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.Car
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CarListPage : ValdaDorPageBase<CarListViewModel>
	{
		public CarListPage()
		{
			// Loads the compiled XAML; the page's markup-defined elements exist only after this
			// call.
			InitializeComponent();
		}

		private static DataTemplate LoadDataTemplate() =>
			new DataTemplate(
				() =>
				{
					// The factory lambda runs for each realized item, so every item gets its own
					// recognizer and controls.
					var tapGestureRecognizer = new TapGestureRecognizer();
					// Resolves against the item's binding context, so that object must expose a
					// DeleteCommand property.
					tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("DeleteCommand"));
					// Path "." passes the binding context itself, telling the command which item
					// was tapped.
					tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

					// Resources are looked up and cast on every creation; a missing key or
					// mismatched type throws here.
					return new Frame
					{
						BackgroundColor = (Color)Application.Current.Resources["ValdaDor.Color.Crimson"],
						CornerRadius = 5f,
						GestureRecognizers =
						{
							tapGestureRecognizer
						},
						Content = new StackLayout
						{
							HorizontalOptions = LayoutOptions.Center,
							VerticalOptions = LayoutOptions.Center,
							Children =
							{
								new Image
								{
									BackgroundColor = Color.Transparent,
									HeightRequest = 35,
									WidthRequest = 35,
									Source = new FontImageSource()
									{
										FontFamily = (string) Application.Current.Resources["ValdaDor.Mobile.Fonts.FontAwesome.Thin"],
										Glyph = "\uF014",
										Color = (Color) Application.Current.Resources["ValdaDor.Color.White"]
									}
								},
								new Label
								{
									Style = (Style) Application.Current.Resources["ValdaDor.Mobile.Controls.Label.Paragraph"],
									Text = "Delete",
									TextColor = (Color) Application.Current.Resources["ValdaDor.Color.White"]
								}
							}
						}
					};
				}
			);
	}
}
