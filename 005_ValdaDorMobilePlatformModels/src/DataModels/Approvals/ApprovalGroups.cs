/*
 * Splits approvals into travel, non-travel and super lists; the plain auto-properties raise no
 * change notification, and each list starts empty rather than null.
 */
using Prism.Mvvm;
using System.Collections.Generic;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Approvals
{
    public class ApprovalGroups : BindableBase
    {
        public List<Approval> TravelApprovals { get; set; } = new List<Approval>();

        public List<Approval> NonTravelApprovals { get; set; } = new List<Approval>();

        public List<Approval> SuperApprovals { get; set; } = new List<Approval>();
    }
}
