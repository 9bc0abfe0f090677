/*
 * Adds company and business unit ids plus active-state and row-limit filters to the base picker
 * options, each raising change notification on set.
 */
using ValdaDor.Mobile.Platform.Models.Enums;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions
{
    public class CostCenterOptions : PickerOptionBase
    {
        private int _companyId;
        private int _businessUnitId;

        /// <summary>
        /// Unless assigned, ActiveType is Active and RowLimit is RowLimit10, while both ids stay at
        /// 0.
        /// </summary>
        private ActiveType _activeType = ActiveType.Active;
        private RowLimitType _rowLimit = RowLimitType.RowLimit10;

        public int CompanyId { get => _companyId; set => SetProperty(ref _companyId, value); }
        public int BusinessUnitId { get => _businessUnitId; set => SetProperty(ref _businessUnitId, value); }

        public ActiveType ActiveType { get => _activeType; set => SetProperty(ref _activeType, value); }
        public RowLimitType RowLimit { get => _rowLimit; set => SetProperty(ref _rowLimit, value); }
    }
}
