/*
 * Base content page that logs a page-view breadcrumb with the page and view model type names on
 * every appearance. It then adopts a matching binding context as ViewModel. While the view model
 * reports OnCreatedCalled false, it runs OnCreate before notifying the view model, so subclass
 * setup comes first.
 */
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Services.Logging;

namespace ValdaDor.Mobile.Platform.Base.View
{
    public class ValdaDorPageBase<TViewModel> : ValdaDorPageBase where TViewModel : ValdaDorViewModelBase
    {
        public TViewModel ViewModel { get; set; }
        protected override void OnAppearing()
        {
            LoggingManager.Current.AddPageViewBreadcrumb(GetType().Name, typeof(TViewModel).Name);

            if ((BindingContext as TViewModel) is TViewModel vm)
                ViewModel = vm;

            if (ViewModel != null && !ViewModel.OnCreatedCalled)
            {
                OnCreate();
                ViewModel.InvokedOnViewCreatedEvent();
            }
            base.OnAppearing();
        }

        public virtual void OnCreate()
        {

        }
    }
}
