/*
 * Drives the expense, cart, approval, company-rule and attachment clients against the shared
 * in-process server, on the traveller's session unless a test signs in the approver. The main test
 * follows one claim end to end. It reads categories and permissions, creates a cart and changes it
 * item by item, sets cost centers and deletes an item. It then submits the claim and finds it in
 * the approver's list. Claim and Taxi build the request bodies, and each cart call here sends the
 * cart wrapper with only the items being added or changed. Attachment tests write a small
 * temporary file, upload it and use the returned Guid for later calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ValdaDor.Mobile.Models.Old.Models.Outbound.Approvals_Trips;
using ValdaDor.Mobile.Services.Models.Approval;
using ValdaDor.Mobile.Services.Models.Attachment;
using ValdaDor.Mobile.Services.Models.Cart.CartItemType;
using ValdaDor.Mobile.Services.Models.Cart.CartType;
using ValdaDor.Mobile.Services.Models.Category;
using ValdaDor.Mobile.Services.Models.Comments;
using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Mobile.Services.Models.Expense.Receipt;
using ValdaDor.Mobile.Services.Models.Shared;
using ValdaDor.Mobile.Services.ServiceClient.Approvals;
using ValdaDor.Mobile.Services.ServiceClient.Attachments;
using ValdaDor.Mobile.Services.ServiceClient.Cart;
using ValdaDor.Mobile.Services.ServiceClient.Expense;
using ValdaDor.Shared.ServiceClient.Exceptions;
using Xunit;

namespace ValdaDor.Mobile.Tests.Server
{
    /// <summary>Expense claims, receipts and attachments, the expense cart and its company rules, and approvals.</summary>
    [Collection("Server")]
    public class ExpenseServiceClientTests
    {
        private readonly ServerFixture _server;
        private readonly ExpenseServiceClient _expense;
        /// <summary>
        /// The generic cart client is closed over ExpenseCart for every cart call in this class.
        /// </summary>
        private readonly CartServiceClient<ExpenseCart> _cart;

        public ExpenseServiceClientTests(ServerFixture server)
        {
            _server = server;
            _expense = new ExpenseServiceClient(server.Configuration);
            _cart = new CartServiceClient<ExpenseCart>(server.Configuration);
        }

        /// <summary>
        /// Id 0 goes to the create call, and later calls pass the created id so their items land in
        /// that cart. Business unit 11 is also the one the category and approval-flow lookups use.
        /// </summary>
        private static ExpenseCart Claim(int id, params ExpenseCartItem[] items)
        {
            return new ExpenseCart { Id = id, Name = "Client visit", BusinessUnit = new BusinessUnit { Id = 11 }, Items = items.ToList() };
        }

        /// <summary>
        /// Each item carries a NoReceiptReason instead of a receipt, plus today's date, and only
        /// the amount varies between calls.
        /// </summary>
        private static ExpenseCartItem Taxi(decimal amount) => new ExpenseCartItem
        {
            Category = new ExpenseCategoryRules { Id = 2 }, LocalAmount = amount, NoReceiptReason = "Lost", SlipDate = DateTime.Today
        };

        [Fact]
        public async Task AClaimIsBuiltAndSubmittedToTheApprover()
        {
            var session = await _server.Session();
            // Searching business unit 11 for "taxi" yields exactly one category.
            var categories = await _expense.GetExpenseCategories(session, 11, "taxi", false, false, true, true);
            Assert.Equal("TAXI", Assert.Single(categories).Code);
            Assert.True((await _expense.GetExpensePermissions(session)).IsExpenseClaimsEnabled);
            Assert.Equal(3, (await _expense.GetFormOfPayment(session)).Count);
            Assert.NotNull(await _expense.GetTripList(session, 1, 1));

            // The cart is created with the 150 item and the 80 item is added by a second call, so
            // the detail lists 150 and then 80 in that order.
            var created = await _cart.CreateNewCart(Claim(0, Taxi(150)), session);
            await _cart.AddCartItem(Claim(created.Id, Taxi(80)), session);
            var claim = await _expense.GetClaimDetail(session, created.Id, 0);
            Assert.Equal(new[] { 150m, 80m }, claim.Items.Select(i => i.LocalAmount));
            // Items[1] is the 80 item. Its amount is changed to 90 and sent back, and its
            // ItemNumber then addresses it for cost centers and for the detail call.
            var second = claim.Items[1];
            second.LocalAmount = 90;
            await _cart.UpdateCartItem(Claim(created.Id, second), session);
            // A single allocation at 100 percent puts the whole item on cost center 102. The
            // detail call with an item number returns just that item, which is why Single is used.
            await _expense.UpdateCostCenters(session, new List<CostCenterAllocation> { new CostCenterAllocation { Id = 102, Percentage = 100 } }, created.Id, second.ItemNumber);
            Assert.Equal(102, (await _expense.GetClaimDetail(session, created.Id, second.ItemNumber)).Items.Single().CostCenterAllocations.Single().Id);
            // Deleting item 1 removes the 150 item, so the total due goes from 150 + 90 = 240 down
            // to 90.
            await _expense.DeleteCartItem(session, created.Id, 1, false);
            var summary = (await _expense.GetClaimSummary(session)).ExpenseClaims.Single(c => c.CartId == created.Id);
            Assert.Equal(90m, summary.TotalDue);

            var approvals = new ApprovalServiceClient(_server.Configuration);
            // Company 1 with business unit 11 has exactly one expense flow and one travel flow,
            // and their ids differ.
            Assert.Equal(1, (await approvals.GetExpenseFlowsByCompanyAndBusinessUnit(session, 1, 11)).Single().Id);
            Assert.Equal(2, (await approvals.GetTravelFlowsByCompanyAndBusinessUnit(session, 1, 11)).Single().Id);
            // Approver 2 is found both by the cart and by cost center 102, which the item was
            // moved to above.
            Assert.Contains(await approvals.SearchApproversForCart(session, 1, 11, created.Id, "Pieter"), a => a.Id == 2);
            Assert.Contains(await approvals.SearchApproversForCartCostCenters(session, 1, 11, new List<CostCenter> { new CostCenter { Id = 102 } }, "Pieter"), a => a.Id == 2);
            // The claim is submitted by its Reference, not its id, and the approver's list below
            // matches that reference in cart_TripRef.
            await approvals.SubmitForApproval(session, claim.Reference, new ApprovalSubmission { NotesToApprover = "Client visit" });

            // GetApprovals is an older-service call, so it takes the access token from the
            // approver's sign-in rather than a session Guid.
            var approver = await _server.SignIn(ServerFixture.Approver, ServerFixture.ApproverPassword);
            var waiting = await approvals.GetApprovals(approver.access_token, new ApprovalListRequestModel { CompanyID = 1, UserID = 2, AllTrips = false });
            Assert.Contains(waiting, a => a.cart_TripRef == claim.Reference);

            // Once submitted, the claim can be neither submitted again nor given new items, and
            // both attempts throw ClientException.
            await Assert.ThrowsAsync<ClientException>(() => approvals.SubmitForApproval(session, claim.Reference, new ApprovalSubmission()));
            await Assert.ThrowsAsync<ClientException>(() => _cart.AddCartItem(Claim(created.Id, Taxi(10)), session));
            // A negative cart id throws rather than returning an empty claim.
            await Assert.ThrowsAsync<ClientException>(() => _expense.GetClaimDetail(session, -1, 0));
            await Assert.ThrowsAsync<OAuthException>(() => approvals.GetApprovals("not-a-token", new ApprovalListRequestModel { CompanyID = 1, UserID = 2 }));
        }

        [Fact]
        public async Task CartRulesAndCommentsAreRead()
        {
            var session = await _server.Session();
            var company = new CartCompanyServiceClient(_server.Configuration);
            Assert.True((await company.GetAppliedCompanyRules(session)).Data.IsTestCompany);
            // The request asks for booking-time travel comments on air sectors, and the seeded MSR
            // code must be among them.
            var comments = await company.GetComments(session, new CommentSearchOptions { IsTravel = true, SearchType = CommentRequiredType.Booking, Sectors = new List<CommentSectorType> { new CommentSectorType { SectorType = SectorType.Air } } });
            Assert.Contains(comments.Data, c => c.Code == "MSR");
            // A random Guid is no session at all, so it fails as OAuthException, not as
            // ClientException.
            await Assert.ThrowsAsync<OAuthException>(() => company.GetAppliedCompanyRules(Guid.NewGuid()));
        }

        [Fact]
        public async Task ADownloadedFileKeepsItsBytesAndName()
        {
            var session = await _server.Session();
            var attachments = new AttachmentServiceClient(_server.Configuration);
            // Each upload writes its own Guid-named file in the temp folder, so repeated runs
            // never share a file.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".jpg");
            File.WriteAllBytes(path, new byte[] { 0xFF, 0xD8, 0xFF, 4, 5, 6 });
            FileAttachmentOcrDetail uploaded;
            // The stream is disposed right after the upload, before the file is read again for the
            // comparison.
            using (var file = File.OpenRead(path)) uploaded = await attachments.UploadAttachment(session, (int)AttachmentType.Image, file);

            // The download uses only the attachment Guid, with no session, and must return the
            // exact bytes plus the extension of the uploaded name.
            var downloaded = await attachments.DownloadFile(uploaded.Guid);
            Assert.Equal(File.ReadAllBytes(path), downloaded.FileBytes);
            Assert.Equal("jpg", downloaded.FileExt);
        }

        [Fact]
        public async Task ReceiptsAndAttachmentsAreUploadedSyncedAndDeleted()
        {
            var session = await _server.Session();
            var attachments = new AttachmentServiceClient(_server.Configuration);
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".jpg");
            File.WriteAllBytes(path, new byte[] { 0xFF, 0xD8, 0xFF, 1, 2, 3 });
            FileAttachmentOcrDetail uploaded;
            using (var file = File.OpenRead(path)) uploaded = await attachments.UploadAttachment(session, (int)AttachmentType.Image, file);
            // A details lookup by Guid returns the same Id as the upload, while an unknown Guid
            // throws ClientException.
            Assert.Equal(uploaded.Id, (await attachments.DownloadAttachmentDetails(uploaded.Guid)).Id);
            await Assert.ThrowsAsync<ClientException>(() => attachments.DownloadAttachmentDetails(Guid.NewGuid()));

            // Taking one second off the start time gives the since-date room, so receipts made in
            // this test count as newer than it.
            var before = DateTime.Now.AddSeconds(-1);
            // Both receipts point at the same uploaded file but each has its own OfflineSyncGuid.
            // They come back as two receipts, told apart by ReasonForReceipt.
            var synced = await _expense.SyncReceipts(session, new List<ReceiptAttachment>
            {
                new ReceiptAttachment { Guid = uploaded.Guid, OfflineSyncGuid = Guid.NewGuid(), ReasonForReceipt = "Lunch" },
                new ReceiptAttachment { Guid = uploaded.Guid, OfflineSyncGuid = Guid.NewGuid(), ReasonForReceipt = "Parking" }
            });
            var lunch = synced.Single(r => r.ReasonForReceipt == "Lunch");
            var parking = synced.Single(r => r.ReasonForReceipt == "Parking");
            Assert.Equal("Lunch", (await _expense.GetReceiptById(session, lunch.ReceiptId)).ReasonForReceipt);
            Assert.Contains(await _expense.SyncReceiptsFromLastDate(session, before), r => r.ReceiptId == parking.ReceiptId);

            // Two delete paths are tried, one by id and one by list. Afterwards neither receipt is
            // listed, and looking one up throws.
            await _expense.DeleteReceiptById(session, lunch.ReceiptId);
            await _expense.DeleteManyReceipts(session, new List<ReceiptAttachment> { parking });
            Assert.DoesNotContain(await _expense.GetReceipts(session), r => r.ReceiptId == lunch.ReceiptId || r.ReceiptId == parking.ReceiptId);
            await Assert.ThrowsAsync<ClientException>(() => _expense.GetReceiptById(session, lunch.ReceiptId));
        }
    }
}
