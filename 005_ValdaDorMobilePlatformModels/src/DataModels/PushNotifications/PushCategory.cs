/*
 * Bindable model of a push-notification category with an id, a PushCategoryType and a name. The
 * name starts as an empty string, while the id and type start at their default values.
 */
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Models.Enums;

namespace ValdaDor.Mobile.Platform.Models.DataModels.PushNotifications {
    public class PushCategory : BindableBase {
        private int _id;
        private string _name = "";
        private PushCategoryType _type;

        public int Id {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public PushCategoryType Type {
            get => _type;
            set => SetProperty(ref _type, value);
        }

        public string Name {
            get => _name;
            set => SetProperty(ref _name, value);
        }
    }
}
