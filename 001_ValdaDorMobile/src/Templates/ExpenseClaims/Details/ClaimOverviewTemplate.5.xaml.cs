/*
 * Sets up the claim overview layout from its XAML. When an application is running, it hides the
 * cost allocation name and value unless cost objects are enabled, and it labels the name from
 * settings.
 */
using ValdaDor.Mobile.Data.ViewModelBases;
using ValdaDor.Mobile.Data.ViewModelBases.ExpenseClaims;
using ValdaDor.Mobile.Platform.Models.DataModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.ExpenseClaims.Details
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimOverviewTemplate : StackLayout
    {
        public ClaimOverviewTemplate()
        {
            InitializeComponent();

            // With no current application, settings are not read and both controls keep their XAML
            // state.
            if (Application.Current != null)
            {
                // COST ALLOC.
                ccName.SetHidden(!Settings.Get(Setting.EnableCostObject));
                cc.SetHidden(!Settings.Get(Setting.EnableCostObject));

                // The configured CA custom label is used when present; otherwise the default
                // strings apply.
                var (caName, caCode, caPerc) = Settings.Get(Setting.CustomLabel, CustomLabel.CA) ?? (Strings.Label_CAName, Strings.Label_CACode, Strings.Label_Percentage);
                ccName.Text = caName;
            }
        }
    }
}
