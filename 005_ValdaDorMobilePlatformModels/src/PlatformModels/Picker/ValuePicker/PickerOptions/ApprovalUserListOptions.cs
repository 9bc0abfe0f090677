/*
 * Adds only a private list of ApprovalUser items, initialised empty, to the base picker options.
 */
using System.Collections.Generic;
using ValdaDor.Mobile.Platform.Models.DataModels.Approvals.Flow;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions
{
    public class ApprovalUserListOptions : PickerOptionBase
    {
        private List<ApprovalUser> _items = new List<ApprovalUser>();
    }
}
