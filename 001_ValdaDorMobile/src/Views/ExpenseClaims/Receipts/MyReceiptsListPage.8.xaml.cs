/*
 * Declares the private state of the receipts list page, split across a partial class: the selected
 * expense and receipt attachment with its file type, directory and name, a loading flag, a string
 * list, a right-swipe index, caption and message text, and references to toast, connectivity,
 * tap-log and pub/sub helpers.
 */
using System.Collections.Generic;
using Prism.Navigation;
using Syncfusion.ListView.XForms;
using ValdaDor.Mobile.Platform;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Constants;
using ValdaDor.Mobile.Platform.Constants.Expense;
using ValdaDor.Mobile.Platform.Constants.Receipt;
using ValdaDor.Mobile.Platform.Enums.ActivityLog.State.Receipt;
using ValdaDor.Mobile.Platform.Enums.Company;
using ValdaDor.Mobile.Platform.Enums.Receipt;
using ValdaDor.Mobile.Platform.Handlers.GridPager;
using ValdaDor.Mobile.Platform.Helpers;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Receipt;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Validators.ExpenseClaim.Receipts;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Receipts;
using ValdaDor.Mobile.Services.Connectivity;
using ValdaDor.Mobile.Services.Theme;
using ValdaDor.Mobile.Services.Toast;
using ValdaDor.Mobile.Views.MyProfile;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Receipts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyReceiptsListPage : ValdaDorPageBase<MyReceiptsListViewModel>
    {
        #region Variables

        private string selectedExpense;

        private bool selectedIsLoading;

        /// <summary>
        /// Null until a value is stored, because the field has no initializer.
        /// </summary>
        private ReceiptAttachment selectedReceiptAttachment;

        private AttachmentFileType seltedFileType;

        private string fileDirectory;

        /// <summary>
        /// Has no initializer, so it stays null until a list is assigned.
        /// </summary>
        private List<string> dictionaryList;

        private string selectedReceiptAttachmentCleanName;

        /// <summary>
        /// Starts at -1, which is outside any valid list index, so no row counts as right-swiped
        /// until zero or more is stored.
        /// </summary>
        private int currentRightSwipeIndex = -1;

        private string caption;

        private string message;

        /// <summary>
        /// Readonly, so it can be set only in a constructor or initializer and never replaced
        /// later; the same holds for the connectivity service and tap-log listener below.
        /// </summary>
        private readonly IToastNotificationService toastNotificationService;

        private readonly INetworkConnectivityService networkConnectivityService;

        private readonly AttachmentTapLogListener tapLogListener;

        /// <summary>
        /// Not readonly, unlike the three references above, so it may be reassigned after
        /// construction.
        /// </summary>
        private PubSubHelper pubSubHelper;
        #endregion
    }
}
