/*
 * Code-behind for a view cell whose layout lives in its XAML markup; the constructor only builds
 * that compiled markup into controls.
 */
using ValdaDor.Mobile.Platform.Models.DataModels;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartItemType;
using ValdaDor.Mobile.Platform.Models.DataModels.Category;
using ValdaDor.Mobile.Platform.Models.Enums.AttributeTypes;
using ValdaDor.Mobile.Platform.Models.Enums.CategoryTypes;
using ValdaDor.Mobile.Platform.Models.Enums.StatusTypes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Detail = ValdaDor.Mobile.Platform.Models.DataModels.Setup.Detail;

namespace ValdaDor.Mobile.Templates.ExpenseClaims.Details.Cells
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ForexTemplateViewCell
	{
		public ForexTemplateViewCell()
		{
			// This call creates the controls and sets the fields for named elements, so it has to
			// run before anything uses those elements.
			InitializeComponent();
		}
	}
}
