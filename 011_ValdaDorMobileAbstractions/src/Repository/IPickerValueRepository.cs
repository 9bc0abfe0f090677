/*
 * Declares seven synchronous, parameterless getters, unlike the Task-based repositories beside it;
 * each returns a plain List of a picker model type, with no Result wrapper.
 */
using System.Collections.Generic;
using ValdaDor.Mobile.Platform.Models.PlatformModels.General;
using ValdaDor.Mobile.Platform.Models.PlatformModels.PickerValue;

namespace ValdaDor.Mobile.Abstractions.Repository
{
    /// <summary>
    /// Fixed value lists offered by the pickers.
    /// </summary>
    public interface IPickerValueRepository
    {
        List<AddressType> GetAddressTypeList();
        List<Gender> GetGenderList();
        List<Seat> GetSeatList();
        List<TravelType> GetTravelTypeList();
        List<Title> GetTitleList();
        List<ApprovalLimit> GetApprovalLimitList();
        List<Time> GetTimeList();
    }
}
