/*
 * Gives navigation menu items whose cell type is Logout the logout template. Every other menu
 * item, and any item that is not a menu item, gets the normal template.
 */
using ValdaDor.Mobile.Platform.Models.PlatformModels.Navigation;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.Navigation;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.TemplateSelectors.Misc
{
    public class MasterDetailTemplateSelector : DataTemplateSelector
    {
        public DataTemplate LogoutTemplate { get; set; }
        public DataTemplate NormalTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The negated pattern still binds menuItem, which is definitely assigned after this
            // early return.
            if (!(item is NavigationMenuItemBase menuItem))
                return NormalTemplate;
            if (menuItem.CellType == NavigationCellType.Logout)
                return LogoutTemplate;
            return NormalTemplate;
        }
    }
}
