/*
 * Supplies fixed option lists for pickers, built in memory with no cache or service access even
 * though the class takes a cache manager for its base. Every method creates a new list on each
 * call, so a caller can sort or edit what it gets back without affecting later callers. Most lists
 * are literal entries; only the time list is generated in a loop.
 */
namespace ValdaDor.Mobile.Repository.Repository.General
{
    using System;
    using System.Collections.Generic;
    using ValdaDor.Mobile.Abstractions.Cache;
    using ValdaDor.Mobile.Abstractions.Repository;
    using ValdaDor.Mobile.Platform.Models.PlatformModels.General;
    using ValdaDor.Mobile.Platform.Models.PlatformModels.PickerValue;
    using ValdaDor.Mobile.Repository.Repository.Base;

    public class PickerValueRepository
        : RepositoryBase, IPickerValueRepository
    {
        public PickerValueRepository(ICacheManager cacheManager)
            : base(cacheManager)
        {
        }

        public List<AddressType> GetAddressTypeList()
        {
            // Value holds the upper-case code and DisplayValue the label shown to the user; Id
            // runs from 1 to 4 in list order.
            var addressTypes = new List<AddressType>
            {
                new AddressType { Id = 1, Value = "DEFAULT", DisplayValue = "Default" },
                new AddressType { Id = 2, Value = "HOME", DisplayValue = "Home" },
                new AddressType { Id = 3, Value = "WORK", DisplayValue = "Work" },
                new AddressType { Id = 4, Value = "OTHER", DisplayValue = "Other" },
            };
            return addressTypes;
        }

        public List<Gender> GetGenderList()
        {
            // Value here is a single char code rather than a string.
            var genders = new List<Gender>
            {
                new Gender { Id = 1, Value = 'F', DisplayValue = "Female" },
                new Gender { Id = 2, Value = 'M', DisplayValue = "Male" },
            };
            return genders;
        }

        public List<Seat> GetSeatList()
        {
            var seats = new List<Seat>
            {
                new Seat { Id = 1, Value = 'A', DisplayValue = "Aisle" },
                new Seat { Id = 2, Value = 'W', DisplayValue = "Window" },
            };
            return seats;
        }

        public List<TravelType> GetTravelTypeList()
        {
            var travelTypes = new List<TravelType>
            {
                new TravelType { Id = 1, Value = "Guest", DisplayValue = "Guest" },
                new TravelType { Id = 2, Value = "Company", DisplayValue = "Company" },
                new TravelType { Id = 3, Value = "Contractor", DisplayValue = "Contractor" },
            };
            return travelTypes;
        }

        public List<Title> GetTitleList()
        {
            // Group holds the first letter of the title, so Me, Miss, Mr, Mrs and Ms all fall
            // under "M".
            var titles = new List<Title>
            {
                new Title { Id = 1, Value = "Adv", DisplayValue = "Adv", Group = "A" },
                new Title { Id = 2, Value = "Dr", DisplayValue = "Dr", Group = "D" },
                new Title { Id = 3, Value = "Me", DisplayValue = "Me", Group = "M" },
                new Title { Id = 4, Value = "Miss", DisplayValue = "Miss", Group = "M" },
                new Title { Id = 5, Value = "Mr", DisplayValue = "Mr", Group = "M" },
                new Title { Id = 6, Value = "Mrs", DisplayValue = "Mrs", Group = "M" },
                new Title { Id = 7, Value = "Ms", DisplayValue = "Ms", Group = "M" },
                new Title { Id = 8, Value = "Prof", DisplayValue = "Prof", Group = "P" },
            };
            return titles;
        }

        public List<ApprovalLimit> GetApprovalLimitList()
        {
            // Value is the decimal amount, while DisplayValue formats it with a space as thousands
            // separator, e.g. 10000.00M is shown as "10 000".
            var approvalLimits = new List<ApprovalLimit>
            {
                new ApprovalLimit { Id = 1, Value = 0.00M, DisplayValue = "0" },
                new ApprovalLimit { Id = 2, Value = 5000.00M, DisplayValue = "5 000" },
                new ApprovalLimit { Id = 3, Value = 10000.00M, DisplayValue = "10 000" },
            };
            return approvalLimits;
        }

        public List<Time> GetTimeList()
        {
            // Builds 24 × 4 = 96 entries in quarter-hour steps from 00:00 to 23:45.
            var times = new List<Time>();
            for (int h = 0; h < 24; h++)
            {
                for (int m = 0; m < 4; m++)
                {
                    // For example h = 13, m = 2 gives 13 hours 30 minutes, so DisplayValue is
                    // "13:30" and Group is "13".
                    var timeSpan = new TimeSpan(h, m * 15, 0);
                    // Id is the hour, not a running index, so the four entries of one hour share
                    // the same Id and the same Group.
                    times.Add(new Time
                              {
                                  Id = h,
                                  SelectedTime = timeSpan,
                                  DisplayValue = timeSpan.ToString(@"hh\:mm"),
                                  Group = timeSpan.ToString("hh"),
                              });
                }
            }

            return times;
        }
    }
}
