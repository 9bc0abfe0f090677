/*
 * Code-behind for a view cell laid out in XAML; the constructor only loads the markup, which is
 * compiled at build time.
 */
using SkiaSharp.Views.Forms;
using ValdaDor.Mobile.Platform.Models.DataModels;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartItemType;
using ValdaDor.Mobile.Platform.Models.DataModels.Category;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;
using ValdaDor.Mobile.Platform.Models.Enums.StatusTypes;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.ExpenseClaims.Details.Cells
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EReceiptTemplateViewCell
	{
		public EReceiptTemplateViewCell()
		{
			// Named elements from the XAML are assigned during this call, so any later code that
			// uses them must run after it.
			InitializeComponent();
		}
	}
}
