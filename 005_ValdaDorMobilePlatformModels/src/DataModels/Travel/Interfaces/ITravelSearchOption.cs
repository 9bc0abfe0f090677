/*
 * Describes one searchable travel leg, identified by segment and sector Guids, with its dates,
 * route, search progress, ticket group, and policy and missed-savings comments.
 */
using System;
using Prism.Commands;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Air.Search;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Steps.CartStep;
using ValdaDor.Mobile.Platform.Models.Validation.ValidationObjects;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Interfaces
{
    public interface ITravelSearchOption
    {
        /// <summary>
        /// Pairs with TicketStepStatus, which can also be set directly.
        /// </summary>
        void UpdateTicketStepStatus(CartStepStatusType status);
        
        Guid SegmentGuid { get; set; }
        Guid SectorGuid { get; set; } 
        DateTime DepartureDate { get; set; }
        /// <summary>
        /// Nullable, so a leg can have no return date.
        /// </summary>
        Nullable<DateTime> ReturnDate { get; set; }
        string Route { get; set; }
        CartStepStatusType TicketStepStatus { get; set; }
        int TotalSearchResults { get; set; }
        string SelectButtonText { get; set; }
        bool IsSearchComplete { get; set; }
        TicketGroup TicketGroup { get; set; }

        TravelCommentValidatableObject MissedSavings { get; set; }
        TravelCommentValidatableObject PolicyBreach { get; set; }
        bool IsInPolicy { get; set; }
        bool HasMissedSavings { get; set; }
        
        /// <summary>
        /// Takes the option itself as its parameter, so one command can serve a whole list of
        /// options.
        /// </summary>
        DelegateCommand<ITravelSearchOption> SelectMissedSavingsClickCommand { get; set; }

    }
}
