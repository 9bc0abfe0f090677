using Prism.Unity;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartItemType;
using ValdaDor.Mobile.Platform.Models.Enums.StatusTypes;

using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Templates.ExpenseClaims.Details.Cells
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ExpenseCellTemplate : StackLayout
    {
    }
}
