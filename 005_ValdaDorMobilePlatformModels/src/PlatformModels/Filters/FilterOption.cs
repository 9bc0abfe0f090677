using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.FilterTypes;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Filters
{
    /// <summary>
    /// One choice in a filter group. Id holds the value matched against results: a vendor's
    /// company id, a number of stops or a bag count.
    /// </summary>
    public class FilterOption : BindableBase
    {
        private int _id;
        private string _title = "";
        private AirGeneralFilterType _type;

        public int Id { get => _id; set => SetProperty(ref _id, value); }

        public string Title { get => _title; set => SetProperty(ref _title, value); }

        public AirGeneralFilterType Type { get => _type; set => SetProperty(ref _type, value); }
    }
}
