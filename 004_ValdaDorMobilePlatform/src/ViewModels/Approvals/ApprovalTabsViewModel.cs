/*
 * Backs the approvals tab container: when its view is created it sets the page title and does
 * nothing else. A title passed to SetPageTitle is used as given, and a null or empty one falls
 * back to a fixed default. The navigation and dialog services are only handed on to the shared
 * base view model.
 */
using System;
using Prism.Navigation;
using Prism.Services;
using System.Threading.Tasks;
using ValdaDor.Mobile.Platform.Base.ViewModel;


namespace ValdaDor.Mobile.Platform.ViewModels.Approvals
{
    public class ApprovalTabsViewModel : ValdaDorViewModelBase, INavigationAware, INavigatedAware
    {
      
        public ApprovalTabsViewModel(INavigationService navigationService,
            IPageDialogService pageDialogService
        ) : base(navigationService, pageDialogService)
        {
        }

        #region Base function overrides
        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }
        #endregion

        #region View Setup
        private Task viewSetup()
        {
            SetPageTitle();
            // The setup work is synchronous, so it returns an already completed task that
            // OnViewCreated can await.
            return Task.FromResult(0);
        }
        #endregion

        #region Base virtual Functions
        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "Approvals"; // This should never happen, but just in case.
            }
            else
                PageTitle = pageTitle;
        }
        #endregion
    }
}
