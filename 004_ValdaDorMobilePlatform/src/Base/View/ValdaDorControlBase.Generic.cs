/*
 * Base content view for custom controls that holds a settable, Prism bindable view model.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Base.View
{
    public class ValdaDorControlBase<TViewModel> : ValdaDorControlBase where TViewModel : BindableBase
    {
        public TViewModel ViewModel { get; set; }
    }
}
