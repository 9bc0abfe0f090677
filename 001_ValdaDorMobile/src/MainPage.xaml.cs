using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile
{
    [XamlFilePath("MainPage.xaml")]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
        }
    }
}
