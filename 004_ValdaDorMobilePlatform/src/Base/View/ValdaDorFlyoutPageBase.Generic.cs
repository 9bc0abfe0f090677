/*
 * Base flyout page that runs a one-time creation hook when it first appears with a view model. On
 * each appearance it takes the binding context as the view model if its type matches. While that
 * view model's OnCreatedCalled is false, it counts the call, runs OnCreate and then notifies the
 * view model.
 */
using ValdaDor.Mobile.Platform.Base.ViewModel;

namespace ValdaDor.Mobile.Platform.Base.View
{
    public class ValdaDorFlyoutPageBase<TViewModel> : ValdaDorFlyoutPageBase where TViewModel : ValdaDorViewModelBase
    {
        public TViewModel ViewModel { get; set; }


        private bool OnCreatedCalled { get; set; }

        public int CountOfCalls { get; set; }

        protected override void OnAppearing()
        {
            // A binding context of another type leaves ViewModel as it was, for example a value
            // assigned directly.
            if ((BindingContext as TViewModel) is TViewModel vm)
                ViewModel = vm;

            if (ViewModel != null && !ViewModel.OnCreatedCalled)
            {
                CountOfCalls++;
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
