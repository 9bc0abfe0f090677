/*
 * Lets a user set session values directly. When the view is created, it sets the title, shows
 * content and fills in fixed company id, name and GUID values. The submit command validates the
 * context, parses the GUID strings, passes them with the company id and name to the auth
 * repository, and then navigates back. All four bound properties read and write fields of a single
 * LoginAsContext, so validation checks exactly what the view edits.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.ContextModels.Auth;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Services.Logging;

namespace ValdaDor.Mobile.Platform.ViewModels.Auth
{
    public class LoginAsViewModel : ValdaDorViewModelBase
    {
        private readonly IAuthRepository _authRepository;
        private readonly LoginAsContext _context;

        public LoginAsViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IAuthRepository authRepository) : base(navigationService, pageDialogService)
        {
            _authRepository = authRepository;
            _context = new LoginAsContext();

            SubmitClickCommand = new DelegateCommand(submitAction);

            setupDefaultContext();
        }

        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        private void setupDefaultContext()
        {
        }
        private Task viewSetup()
        {
            SetPageTitle();
            ChangeContentStatus(LoadingStatus.ShowContent);

            CompanyId.Value = 142594;
            CompanyName.Value = "Sample Company";
            CompanyGuid.Value = "00000000-0000-0000-0000-000000000000";

            return Task.FromResult(0);
        }
        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "Login As";
            }
            else
                PageTitle = pageTitle;
        }

        #region Fields
        public ValidatableObject<string> SessionGuid
        {
            get => _context.SessionGuid;
            // SetProperty writes the context field by ref, so these members must be fields of
            // LoginAsContext, not properties. It raises a change notification only when the new
            // object differs from the current one.
            set => SetProperty(ref _context.SessionGuid, value);
        }
        public ValidatableObject<int> CompanyId
        {
            get => _context.CompanyId;
            set => SetProperty(ref _context.CompanyId, value);
        }
        public ValidatableObject<string> CompanyGuid
        {
            get => _context.CompanyGuid;
            set => SetProperty(ref _context.CompanyGuid, value);
        }
        public ValidatableObject<string> CompanyName
        {
            get => _context.CompanyName;
            set => SetProperty(ref _context.CompanyName, value);
        }

        #endregion

        #region Commands
        public DelegateCommand SubmitClickCommand { get; }
        async void submitAction()
        {
            // An invalid context stops here, before the loading state is shown or any repository
            // call is made.
            if (!_context.Validate())
                return;

            ChangeContentStatus(LoadingStatus.Loading);

            // The repository is called only when all three strings are non-null; CompanyId is an
            // int and needs no check. Guid.Parse throws FormatException for text not in GUID form,
            // such as "abc".
            if (SessionGuid.Value != null && CompanyGuid.Value != null && CompanyName.Value != null)
                await _authRepository.SetSessionValues(Guid.Parse(SessionGuid.Value), CompanyId.Value, Guid.Parse(CompanyGuid.Value), CompanyName.Value);

            // Loading ends and the page navigates back whether or not the repository call was
            // made.
            ChangeContentStatus(LoadingStatus.ShowContent);

            LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Successful Submit");

            await NavigationService.GoBackAsync();
        }
        #endregion
    }
}
