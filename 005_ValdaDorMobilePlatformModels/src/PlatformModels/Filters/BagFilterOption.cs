namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Filters
{
    /// <summary>
    /// A bag filter choice; Count is the checked-in bag allowance it stands for.
    /// </summary>
    public class BagFilterOption : FilterOption
    {
        private int _count;

        public int Count { get => _count; set => SetProperty(ref _count, value); }
    }
}
