namespace ValdaDor.Mobile.Views.Profile.Documents
{
    using ValdaDor.Mobile.Platform.Base.View;
    using ValdaDor.Mobile.Platform.Models.DataModels.Search;
    using ValdaDor.Mobile.Platform.Models.Validation;
    using ValdaDor.Mobile.Platform.ViewModels.Profile.Documents;
    using Xamarin.Forms.Xaml;

    public partial class DocumentDetailPage : ValdaDorPageBase<DocumentDetailViewModel>
    {
    }
}
