using ValdaDor.Mobile.Platform.Services.Navigation;

namespace ValdaDor.Mobile.Platform.Helpers
{
    /// <summary>
    /// Keys and paths shared between screens. Each key is the text the receiving screen reads, so a
    /// value must not change on one side only.
    /// </summary>
    public static class ConstantHelper
    {
        /// <summary>Dialog parameter holding a picker's options.</summary>
        public const string PickerOptionsKey = "PickerOptions";

        /// <summary>Dialog result parameter holding a multi-value picker's selection.</summary>
        public const string PickerNameKeySelectedMultiPickerResult = "SelectedMultiPickerResult";

        public static class NavigationParameters
        {
            public const string ApprovalDetails = "ApprovalDetails";
            public const string Cart = "Cart";
            public const string CartId = "CartId";
            public const string CartReference = "CartReference";
            public const string DefaultCostCenters = "DefaultCostCenters";
            public const string Permissions = "Permissions";
            public const string ReceiptNavigation = "ReceiptNavigation";
            public const string RequiresRefresh = "RequiresRefresh";
            public const string SelectedItem = "SelectedItem";
        }

        public static class NavigationUriPath
        {
            public const string ApprovalWebPage = NavigationConstants.ApprovalWebPage;
            public const string ExpenseClaimPage = NavigationConstants.ExpenseClaimPage;
            public const string SubmitForApprovalPage = NavigationConstants.SubmitForApprovalPage;
        }

        public static class DialogUriPath
        {
            public const string GroupedValuePickerDialog = NavigationConstants.GroupedValuePickerDialog;
        }
    }
}
