/*
 * Sends user documents typed Vaccinations or Vaccination to the vaccination template and all other
 * documents to the general one.
 */
using Xamarin.Forms;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;

namespace ValdaDor.Mobile.Platform.TemplateSelectors
{
    public class UserDocumentDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate GeneralDocumentTemplate { get; set; }

        public DataTemplate VaccinationDocumentTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is UserDocument document)
            {
                // The comparison is exact and case-sensitive, so other spellings or a null Type
                // get the general template.
                switch (document.Type)
                {
                    case "Vaccinations":
                    case "Vaccination":
                        return VaccinationDocumentTemplate;
                    default:
                        return GeneralDocumentTemplate;
                }
            }

            // Non-document items get null instead of a fallback.
            return null;
        }
    }
}
