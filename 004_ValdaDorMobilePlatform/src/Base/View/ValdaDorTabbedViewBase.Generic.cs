/*
 * Base tabbed page holding a view model, a counter and an empty OnCreate hook. It does not
 * override OnAppearing, so nothing here runs OnCreate.
 */
using ValdaDor.Mobile.Platform.Base.ViewModel;

namespace ValdaDor.Mobile.Platform.Base.View
{
    public class ValdaDorTabbedViewBase<TViewModel> : ValdaDorTabbedViewBase where TViewModel : ValdaDorViewModelBase
    {
        public TViewModel ViewModel { get; set; }

        private bool OnCreatedCalled { get; set; }

        public int CountOfCalls { get; set; }

        public ValdaDorTabbedViewBase() : base(){ }
        public virtual void OnCreate()
        {

        }
    }
}
