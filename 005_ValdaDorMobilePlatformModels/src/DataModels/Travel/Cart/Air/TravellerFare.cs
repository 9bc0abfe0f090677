/*
 * Extends TravellerBase with one traveller's fare data. It holds a discount key, the traveller's
 * ancillaries, a total and a discounted total, each exposed through SetProperty so bindings are
 * notified when a property is replaced.
 */
using System.Collections.Generic;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using Prism.Mvvm;
using ValdaDor.Mobile.Extensions;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Air
{
    public class TravellerFare : TravellerBase
    {
        private string _discountKey = "";
        /// <summary>
        /// Ancillaries is a plain List, so adding or removing items notifies nothing. Only
        /// assigning a new list through the setter raises a change, while Total and DiscountedTotal
        /// always start as fresh instances, never null.
        /// </summary>
        private List<Ancillary> _ancillaries = new List<Ancillary>();
        private Total _total = new Total();
        private DiscountedTotal _discountedTotal = new DiscountedTotal();

        public string DiscountKey
        {
            get => _discountKey;
            set => SetProperty(ref _discountKey, value);
        }

        public List<Ancillary> Ancillaries
        {
            get => _ancillaries;
            set => SetProperty(ref _ancillaries, value);
        }

        public Total Total
        {
            get => _total;
            set => SetProperty(ref _total, value);
        }

        public DiscountedTotal DiscountedTotal
        {
            get => _discountedTotal;
            set => SetProperty(ref _discountedTotal, value);
        }
    }
}
