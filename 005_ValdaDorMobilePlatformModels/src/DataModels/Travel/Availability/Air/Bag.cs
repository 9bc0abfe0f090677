/*
 * Records a baggage allowance as six separate integers: a count and a weight for checked-in, hand
 * and sporting items. All start at zero, and each setter notifies bindings only when its value
 * changes. Nothing ties a count to its weight, so a caller can set CheckedInWeight to 23 while
 * CheckedInCount stays 0.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air
{
    public class Bag : BindableBase
    {
        /// <summary>
        /// Zero is both the starting value and a valid allowance, so a Bag that was never filled
        /// reads the same as one with no allowance.
        /// </summary>
        private int _checkedInCount = 0;
        private int _checkedInWeight = 0;
        private int _handBaggageCount = 0;
        private int _handBaggageWeight = 0;
        private int _sportingEquipmentCount = 0;
        private int _sportingEquipmentWeight = 0;

        public int CheckedInCount
        {
            get => _checkedInCount;
            set => SetProperty(ref _checkedInCount, value);
        }

        public int CheckedInWeight
        {
            get => _checkedInWeight;
            set => SetProperty(ref _checkedInWeight, value);
        }

        public int HandBaggageCount
        {
            get => _handBaggageCount;
            set => SetProperty(ref _handBaggageCount, value);
        }

        public int HandBaggageWeight
        {
            get => _handBaggageWeight;
            set => SetProperty(ref _handBaggageWeight, value);
        }

        public int SportingEquipmentCount
        {
            get => _sportingEquipmentCount;
            set => SetProperty(ref _sportingEquipmentCount, value);
        }

        public int SportingEquipmentWeight
        {
            get => _sportingEquipmentWeight;
            set => SetProperty(ref _sportingEquipmentWeight, value);
        }
    }
}
