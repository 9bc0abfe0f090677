namespace ValdaDor.Mobile.Views.Profile.PersonalDetails
{
    using ValdaDor.Mobile.Platform.Base.View;
    using ValdaDor.Mobile.Platform.ViewModels.Profile.PersonalDetails;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// The personal details page class
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PersonalDetailsPage : ValdaDorPageBase<PersonalDetailsViewModel>
    {
    }
}
