using Prism.Ioc;
using Xamarin.Forms.Xaml;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.OutOfOffice;

namespace ValdaDor.Mobile.Views.OutOfOffice
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OutOfOfficePage : ValdaDorPageBase<OutOfOfficeViewModel>
    {
        /// <summary>
        /// Binding to OutOfOfficeViewModel comes from the generic ValdaDorPageBase argument, not
        /// from this constructor.
        /// </summary>
        public OutOfOfficePage()
        {
            // Must run first so XAML-named elements exist before any code touches them.
            InitializeComponent();
        }
    }
}
