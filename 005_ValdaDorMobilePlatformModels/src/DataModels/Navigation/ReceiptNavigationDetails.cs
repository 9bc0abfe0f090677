/*
 * Plain navigation payload for receipt flows; SelectReceiptTask, when set, lets its holder
 * complete a task that another party awaits with the chosen receipt.
 */
using System.Threading.Tasks;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Receipt;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Navigation
{
	public class ReceiptNavigationDetails
	{
		public bool IsSelected { get; set; } = false;
		public TaskCompletionSource<ReceiptAttachment> SelectReceiptTask { get; set; } = null;
		public bool FromReceiptFlow { get; set; } = false;
		public bool IsSelectReceiptFlow { get; set; } = false;
		public ReceiptAttachment Receipt { get; set; } = null;
	}
}
