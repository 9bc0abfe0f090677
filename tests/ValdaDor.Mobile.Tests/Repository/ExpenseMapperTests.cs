/*
 * Checks how ExpenseMapper turns a service-side expense summary into the platform model: which
 * summary lines it keeps, the totals it computes, and how each claim's status and user carry over.
 * The Wire and WireStatus aliases name the service-side types and PlatformStatus the platform
 * enum, because both sides use the same type names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Summary;
using ValdaDor.Mobile.Repository.Mappers;
using ValdaDor.Mobile.Services.Models.Shared;
using Xunit;
using PlatformStatus = ValdaDor.Mobile.Platform.Models.Enums.StatusTypes.CartStatusType;
using Wire = ValdaDor.Mobile.Services.Models.Expense.Summary;
using WireStatus = ValdaDor.Mobile.Services.Models.Enums.StatusTypes.CartStatusType;

namespace ValdaDor.Mobile.Tests.Repository
{
    public class ExpenseMapperTests
    {
        [Fact]
        public void Summary_lists_only_statuses_with_claims_and_totals_them()
        {
            // Approval has quantity 0, so its 999.00 total is left out; only lines that have
            // claims appear, open first and then rejected.
            var response = new Wire.ExpenseSummaryOverview
            {
                Summary = new Wire.SummaryOfClaims
                {
                    OpenExpenseQuantity = 2, OpenExpenseTotal = 150.00m,
                    ApprovalQuantity = 0, ApprovalTotal = 999.00m,
                    RejectedQuantity = 1, RejectedTotal = 40.00m
                }
            };

            var result = ExpenseMapper.ExpenseSummaryOverviewModelToSuccess(response);

            Assert.True(result.IsSuccess);
            Assert.Equal(new[] { SummaryItemType.OpenExpenseAllowance, SummaryItemType.Rejected },
                result.Data.Summary.Select(s => s.Type).ToArray());
            // The totals add only the kept lines: 2 + 1 = 3 claims and 150.00 + 40.00 = 190.00.
            Assert.Equal(3, result.Data.Total.Quantity);
            Assert.Equal(190.00m, result.Data.Total.Total);
        }

        [Fact]
        public void Summary_claims_keep_their_status_and_fill_a_missing_user()
        {
            var cartGuid = Guid.NewGuid();
            // No Summary is set here, yet the mapping is expected to succeed, so the test relies
            // on a default-constructed overview already having one; the failure case below sets it
            // to null explicitly.
            var response = new Wire.ExpenseSummaryOverview
            {
                ExpenseClaims = new List<Wire.ExpenseClaimSummary>
                {
                    new Wire.ExpenseClaimSummary
                    {
                        CartId = 12, CartGuid = cartGuid, Name = "Durban visit", Reference = "EX-12", Currency = "ZAR",
                        Status = new Status<WireStatus> { Type = WireStatus.Approval, Description = "Waiting approval" }
                    },
                    new Wire.ExpenseClaimSummary { CartId = 13, Status = null, User = null }
                }
            };

            var claims = ExpenseMapper.ExpenseSummaryOverviewModelToSuccess(response).Data.ExpenseClaims;

            Assert.Equal(2, claims.Count);
            // The status carries over to the matching platform enum member, and its description is
            // kept.
            Assert.Equal(PlatformStatus.Approval, claims[0].Status.Type);
            Assert.Equal("Waiting approval", claims[0].Status.Description);
            Assert.Equal(cartGuid, claims[0].CartGuid);
            Assert.Equal("EX-12", claims[0].Reference);
            // A null status becomes Rejected, and a null user becomes a user with Id 0 and
            // Guid.Empty rather than null.
            Assert.Equal(PlatformStatus.Rejected, claims[1].Status.Type);
            Assert.Equal(0, claims[1].User.Id);
            Assert.Equal(Guid.Empty, claims[1].User.Guid);
        }

        [Fact]
        public void Summary_without_a_summary_block_fails()
        {
            // Both a null response and an overview whose Summary is null give a failed result.
            Assert.True(ExpenseMapper.ExpenseSummaryOverviewModelToSuccess(null).HasFailed);
            Assert.True(ExpenseMapper.ExpenseSummaryOverviewModelToSuccess(new Wire.ExpenseSummaryOverview { Summary = null }).HasFailed);
        }
    }
}
