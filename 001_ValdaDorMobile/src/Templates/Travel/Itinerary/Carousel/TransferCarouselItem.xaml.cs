/*
 * Constructor half of the card; InitializeComponent loads the compiled XAML layout.
 */
namespace ValdaDor.Mobile.Templates.Travel.Itinerary.Carousel
{
    public partial class TransferCarouselItem
    {
        public TransferCarouselItem()
        {
            InitializeComponent();
        }
    }
}
