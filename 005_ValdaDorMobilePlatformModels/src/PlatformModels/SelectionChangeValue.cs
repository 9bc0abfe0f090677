namespace ValdaDor.Mobile.Platform.Models.PlatformModels
{
    /// <summary>
    /// A selection made in a segmented control: the index picked and the field the choice is
    /// written to.
    /// </summary>
    public class SelectionChangeValue
    {
        public int Index { get; set; } = -1;

        public object Property { get; set; }
    }
}
