/*
 * Company flow type extended with its list of users, which defaults to null.
 */
using System.Collections.Generic;

namespace ValdaDor.Mobile.Services.Models.Approval.Flow
{
    public class FlowTypeCompanyUser : FlowTypeCompany
    {
        public List<FlowTypeUser> Users { get; set; }
    }
}
