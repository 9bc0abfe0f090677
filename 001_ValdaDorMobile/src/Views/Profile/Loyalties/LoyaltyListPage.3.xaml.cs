/*
 * Loads the user's loyalty entries through a platform service and shows them in a list, and builds
 * a tappable view that sends its bound item to a delete command. LoadData resolves the service,
 * hands it the page's view model, awaits MyLoyaltys and assigns the result to the list before
 * running the base load. LoadDataTemplate builds a new, unshared view on each call.
 */
using System.Threading.Tasks;
using ValdaDor.Mobile.Platform.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.Loyalties
{
    /// <summary>
    /// Loyalties.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoyaltyListPage : Platform.Base.View.ValdaDorPageBase<Platform.ViewModels.Profile.Loyalties.LoyaltyListViewModel>
    {
        public LoyaltyListPage()
        {
            InitializeComponent();
        }

        protected override async Task LoadData()
        {
            // The view model is passed to the service in the same call chain before MyLoyaltys is
            // awaited.
            var service = await PlatformBootstrapper.Current.DependencyService.GetService<Platform.Abstractions.IValdaDorMobilePlatformService>().SetNavigationViewModel(ViewModel).MyLoyaltys();
            LLoyalty.ItemsSource = service;
            // The base load runs only after the list already has its items.
            await base.LoadData();
        }

        public object LoadDataTemplate()
        {
            var deleteGesture = new TapGestureRecognizer();
            // The path is resolved against the frame's binding context, so that context must
            // expose DeleteCommand.
            deleteGesture.SetBinding(TapGestureRecognizer.CommandProperty, "DeleteCommand");
            // The "." path passes the whole binding context as the parameter, not one of its
            // properties.
            deleteGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

            // Each resource is read by key and cast directly, so a missing key or a value of the
            // wrong type throws.
            return new Frame
            {
                BackgroundColor = (Color)Application.Current.Resources["ValdaDor.Color.Crimson"],
                CornerRadius = 5,
                Content = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Children =
                    {

                        new Image
                        {
                            Source = new FontImageSource
                            {
                                FontFamily = (string)Application.Current.Resources["ValdaDor.Mobile.Fonts.FontAwesome.Thin"],
                                Glyph = "\uF014",
                                Color = (Color)Application.Current.Resources["ValdaDor.Color.White"]
                            },
                            BackgroundColor = Color.Transparent,
                            HeightRequest = 35,
                            WidthRequest = 35
                        }
                        ,
                        new Label
                        {
                            Style = (Style)Application.Current.Resources["ValdaDor.Mobile.Controls.Label.Paragraph"],
                            Text = "Delete",
                            TextColor = (Color)Application.Current.Resources["ValdaDor.Color.White"]
                        }
                    }
                    }
                ,GestureRecognizers = {
                    deleteGesture
                },
            };
        }
    }
}
