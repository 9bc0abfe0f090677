/*
 * Treats two MasterLocation objects as equal when their Id values match, and hashes by Id, so sets
 * and Distinct collapse entries sharing an Id.
 */
using System.Collections.Generic;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;

namespace ValdaDor.Mobile.Platform.Models.Comparer
{
    public class MasterLocationComparer : IEqualityComparer<MasterLocation>
    {
        public bool Equals(MasterLocation x, MasterLocation y)
        {
            return x.Id == y.Id;
        }

        public int GetHashCode(MasterLocation obj)
        {
            return obj.Id.GetHashCode();
        }
    }
}
