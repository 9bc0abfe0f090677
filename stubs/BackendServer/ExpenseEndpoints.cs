// Stand-in for the central web service's Expense/api (claims, categories, receipts), Cart/api (expense
// carts, booking comments and rules), Approval2/api (flows, approver search, submission), Payment/api
// (settlement cards) and Notification/api (push registration and inbox).
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using ValdaDor.Mobile.Services.Models.Approval;
using ValdaDor.Mobile.Services.Models.Approval.Flow;
using ValdaDor.Mobile.Services.Models.Approval.Search;
using ValdaDor.Mobile.Services.Models.Attachment;
using ValdaDor.Mobile.Services.Models.Cart.CartItemType;
using ValdaDor.Mobile.Services.Models.Cart.CartType;
using ValdaDor.Mobile.Services.Models.Cart.Response;
using ValdaDor.Mobile.Services.Models.Category;
using ValdaDor.Mobile.Services.Models.Comments;
using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Mobile.Services.Models.Enums.StatusTypes;
using ValdaDor.Mobile.Services.Models.Expense.Receipt;
using ValdaDor.Mobile.Services.Models.Expense.Summary;
using ValdaDor.Mobile.Services.Models.Expense.Trip;
using ValdaDor.Mobile.Services.Models.Payment;
using ValdaDor.Mobile.Services.Models.PushNotifications;
using ValdaDor.Mobile.Services.Models.Shared;

namespace BackendServer
{
    public static class ExpenseEndpoints
    {
        public static void Map(WebApplication app, Store store)
        {
            MapExpense(app.MapGroup("/Expense/api").RequireSession(store), store);
            MapCart(app.MapGroup("/Cart/api").RequireSession(store), store);
            MapApproval(app.MapGroup("/Approval2/api").RequireSession(store), store);
            MapPayment(app.MapGroup("/Payment/api").RequireSession(store), store);
            MapNotification(app.MapGroup("/Notification/api").RequireSession(store), store);
        }

        private static void MapExpense(RouteGroupBuilder api, Store store)
        {
            api.MapGet("/Claim/Summary", (HttpContext context) =>
            {
                lock (store.Sync) return Http.Json(Summary(store, context.User()));
            });
            api.MapGet("/Claim/Detail/{cartId:int}/{itemNumber:int}", (HttpContext context, int cartId, int itemNumber) =>
            {
                lock (store.Sync)
                {
                    var cart = Claim(store, context.User(), cartId);
                    if (cart == null) return Http.Error(404, "No claim has this id.");
                    var copy = Copy(cart);
                    var total = cart.Items.Sum(i => i.LocalAmount);
                    copy.Total = new ValdaDor.Mobile.Services.Models.Travel.Shared.Total { TotalExcl = total, TotalIncl = total, CurrencyCode = store.Company.CurrencyCode };
                    if (itemNumber > 0) copy.Items = copy.Items.Where(i => i.ItemNumber == itemNumber).ToList();
                    return Http.Json(copy);
                }
            });
            api.MapDelete("/Claim/Item/Delete/{cartId:int}/{itemNumber:int}/{reAddToReceipts:bool}", (HttpContext context, int cartId, int itemNumber, bool reAddToReceipts) =>
            {
                lock (store.Sync)
                {
                    var cart = Claim(store, context.User(), cartId);
                    var item = cart?.Items.FirstOrDefault(i => i.ItemNumber == itemNumber);
                    if (item == null) return Http.Error(404, "No claim line has this number.");
                    if (!Editable(cart)) return Http.Error(400, "A submitted claim cannot be changed.");
                    cart.Items.Remove(item);
                    if (reAddToReceipts)
                    {
                        foreach (var receipt in store.Receipts.Where(r => item.Attachments.Any(a => a.Guid == r.Receipt.Guid))) receipt.UsedInClaim = false;
                    }
                    cart.LastModified = DateTime.Now;
                    store.Touch(context.User(), "Expenses");
                    return Results.Ok();
                }
            });
            api.MapPost("/Claim/Item/CostCenter/Update/{cartId:int}/{itemNumber:int}", async (HttpContext context, int cartId, int itemNumber) =>
            {
                var allocations = await Http.Body<List<CostCenterAllocation>>(context.Request) ?? new List<CostCenterAllocation>();
                lock (store.Sync)
                {
                    var cart = Claim(store, context.User(), cartId);
                    if (cart != null && itemNumber == 0)
                    {
                        // Line 0 is the claim itself: its default split, which new lines take.
                        var splitError = CheckAllocations(store, cart.BusinessUnit.Id, allocations, cart.Items.Sum(i => i.LocalAmount));
                        if (splitError != null) return Http.Error(400, splitError, "CostCenterAllocations");
                        allocations.ForEach(a => { a.CartId = cart.Id; a.ItemNumber = 0; });
                        cart.DefaultAllocationSplit = allocations;
                        cart.LastModified = DateTime.Now;
                        return Results.Ok();
                    }
                    var item = cart?.Items.FirstOrDefault(i => i.ItemNumber == itemNumber);
                    if (item == null) return Http.Error(404, "No claim line has this number.");
                    var error = CheckAllocations(store, cart.BusinessUnit.Id, allocations, item.LocalAmount);
                    if (error != null) return Http.Error(400, error, "CostCenterAllocations");
                    allocations.ForEach(a => { a.CartId = cart.Id; a.ItemNumber = item.ItemNumber; });
                    item.CostCenterAllocations = allocations;
                    item.LastModified = cart.LastModified = DateTime.Now;
                    return Results.Ok();
                }
            });
            api.MapGet("/Category/List/{businessUnitId:int}/{isAdvance:bool}/{isAllowance:bool}/{isTripExpense:bool}/{isGeneralExpense:bool}",
                (int businessUnitId, bool isAdvance, bool isAllowance, bool isTripExpense, bool isGeneralExpense, string filter) =>
                {
                    var categories = store.Company.ExpenseCategories.Where(c => ((isAdvance && c.IsAdvance) || (isAllowance && c.IsAllowance) || (isTripExpense && c.IsTrip) || (isGeneralExpense && c.IsGeneral))
                        && Http.Matches(filter, c.Description, c.Code, c.Group));
                    return Http.Json(businessUnitId > 0 && store.Company.BusinessUnits.All(b => b.Id != businessUnitId) ? new List<ExpenseCategoryRules>() : categories.Select(Rules).ToList());
                });
            api.MapGet("/Permission", () => Http.Json(store.Company.ExpensePermissions));
            api.MapGet("/FormOfPayment/List", () => Http.Json(store.Company.FormsOfPayment.Where(f => f.Active).ToList()));
            api.MapGet("/Trip/List/{companyId:int}/{userId:int}", (HttpContext context, int companyId, int userId) =>
            {
                lock (store.Sync)
                {
                    var id = userId > 0 ? userId : context.User().Id;
                    return Http.Json(store.TravelCarts.Where(c => c.User.Id == id && c.Status.Type != CartStatusType.Cancelled)
                        .Select(c => new ExpenseLinkedTrip { TripReference = c.Reference, Name = c.Name, DateFrom = TravelEndpoints.FirstDate(c), DateTo = c.LastTravelDate ?? TravelEndpoints.FirstDate(c) }).ToList());
                }
            });
            api.MapGet("/Search/CostCenter/{businessUnitId:int}", (int businessUnitId, string name) =>
                Http.Json(store.Company.CostCenters.Where(c => c.Active && c.BusinessUnitId == businessUnitId && Http.Matches(name, c.Name, c.Code))
                    .Select(c => new CostCenterAllocation { Id = c.Id, Name = c.Name, Code = c.Code }).ToList()));

            api.MapGet("/Receipt/List", (HttpContext context) =>
            {
                lock (store.Sync) return Http.Json(LiveReceipts(store, context.User()).ToList());
            });
            api.MapGet("/Receipt/Sync/Check", (HttpContext context, string lastSyncDate) =>
            {
                var since = DateTime.Parse(lastSyncDate, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                lock (store.Sync) return Http.Json(LiveReceipts(store, context.User()).Where(r => r.LastModified > since).ToList());
            });
            api.MapGet("/Receipt/{receiptId:int}", (HttpContext context, int receiptId) =>
            {
                lock (store.Sync)
                {
                    var receipt = LiveReceipts(store, context.User()).FirstOrDefault(r => r.ReceiptId == receiptId);
                    return receipt == null ? Http.Error(404, "No receipt has this id.") : Http.Json(receipt);
                }
            });
            api.MapDelete("/Receipt/Delete/{receiptId:int}", (HttpContext context, int receiptId) =>
            {
                lock (store.Sync)
                {
                    var stored = store.Receipts.FirstOrDefault(r => r.UserId == context.User().Id && !r.Deleted && r.Receipt.ReceiptId == receiptId);
                    if (stored == null) return Http.Error(404, "No receipt has this id.");
                    stored.Deleted = true;
                    store.Touch(context.User(), "Receipts");
                    return Results.Ok();
                }
            });
            api.MapDelete("/Receipt/Delete", async (HttpContext context) =>
            {
                var receipts = await Http.Body<List<ReceiptAttachment>>(context.Request) ?? new List<ReceiptAttachment>();
                lock (store.Sync)
                {
                    foreach (var stored in store.Receipts.Where(r => r.UserId == context.User().Id && receipts.Any(x => (x.ReceiptId > 0 && x.ReceiptId == r.Receipt.ReceiptId) || (x.OfflineSyncGuid != Guid.Empty && x.OfflineSyncGuid == r.Receipt.OfflineSyncGuid))))
                    {
                        stored.Deleted = true;
                    }
                    store.Touch(context.User(), "Receipts");
                    return Results.Ok();
                }
            });
            api.MapPut("/Receipt/Sync", async (HttpContext context) =>
            {
                var receipts = await Http.Body<List<ReceiptAttachment>>(context.Request) ?? new List<ReceiptAttachment>();
                lock (store.Sync)
                {
                    var user = context.User();
                    foreach (var receipt in receipts) SyncReceipt(store, user, receipt);
                    store.Touch(user, "Receipts");
                    return Http.Json(LiveReceipts(store, user).ToList());
                }
            });
        }

        private static void MapCart(RouteGroupBuilder api, Store store)
        {
            api.MapPost("/Cart/Expense/Create", async (HttpContext context) =>
            {
                var cart = await Http.Body<ExpenseCart>(context.Request);
                lock (store.Sync)
                {
                    var user = context.User();
                    if (cart == null || string.IsNullOrWhiteSpace(cart.Name)) return Http.Error(400, "The claim needs a name.", "Name");
                    var error = CheckItems(store, cart.BusinessUnit?.Id ?? 0, cart.Items);
                    if (error != null) return Http.Error(400, error, "Items");
                    cart.Id = store.NextId();
                    cart.Guid = Guid.NewGuid();
                    cart.Reference = "EX" + cart.Id;
                    cart.Currency = string.IsNullOrEmpty(cart.Currency) ? store.Company.CurrencyCode : cart.Currency;
                    cart.User = new UserExtraDetail { Id = user.Id, Guid = user.Guid, Name = user.FullName, EmailAddress = user.Profile.Email, EmployeeNumber = user.Profile.EmployeeNumber, JobTitle = user.Company.JobTitle, MobileNumber = user.Profile.MobileNo };
                    var unit = store.Company.BusinessUnits.FirstOrDefault(b => b.Id == cart.BusinessUnit?.Id) ?? store.Company.BusinessUnits.First(b => b.Id == user.Company.BUnitId);
                    cart.BusinessUnit = unit;
                    cart.Status = Status(CartStatusType.Open);
                    cart.SubmittedBy = user.FullName;
                    cart.Permissions = store.Company.ClaimPermissions;
                    cart.DateCreated = cart.LastModified = DateTime.Now;
                    var items = cart.Items ?? new List<ExpenseCartItem>();
                    cart.Items = new List<ExpenseCartItem>();
                    foreach (var item in items) AddItem(store, cart, item);
                    store.ExpenseCarts.Add(cart);
                    store.Touch(user, "Expenses");
                    return Http.Json(new CartResponse { Id = cart.Id, SessionGuid = context.Session().Uid, RotateGuid = context.Session().RotateGuid, Status = cart.Status.Description, Message = $"Claim {cart.Reference} was created." });
                }
            });
            api.MapPost("/Cart/Expense/Item/Add", Task<IResult> (HttpContext context) => ChangeItems(store, context, replace: false));
            api.MapPut("/Cart/Expense/Item/Update", Task<IResult> (HttpContext context) => ChangeItems(store, context, replace: true));
            api.MapPost("/Comment/List", async (HttpContext context) =>
            {
                var options = await Http.Body<CommentSearchOptions>(context.Request) ?? new CommentSearchOptions();
                var sectors = options.Sectors.Select(s => s.SectorType).ToList();
                var rules = store.Company.Comments.Where(c => options.IsTravel
                    && (c.ForSectorTypeOnly == SectorType.Unknown || sectors.Contains(c.ForSectorTypeOnly))
                    && (options.SearchType == CommentRequiredType.Booking || c.IsRequired)).ToList();
                return Http.Json(Http.Outcome(rules));
            });
            api.MapGet("/Company/Booking/Rules", () => Http.Json(Http.Outcome(store.Company.Rules)));
        }

        private static void MapApproval(RouteGroupBuilder api, Store store)
        {
            api.MapPut("/Manage/Submit/Expense/{tripReference}", async (HttpContext context, string tripReference) =>
            {
                var submission = await Http.Body<ApprovalSubmission>(context.Request) ?? new ApprovalSubmission();
                lock (store.Sync)
                {
                    var error = Approvals.Submit(store, context.User(), tripReference, submission);
                    return error == null ? Results.Ok() : Http.Error(400, error, "TripReference");
                }
            });
            api.MapGet("/Flow/Company/Expense/Complete/{companyId:int}/{businessUnit:int}", (int companyId, int businessUnit) => Http.Json(Flows(store, store.Company.ExpenseFlows, companyId)));
            api.MapGet("/Flow/Company/Travel/Complete/{companyId:int}/{businessUnit:int}", (int companyId, int businessUnit) => Http.Json(Flows(store, store.Company.TravelFlows, companyId)));
            api.MapGet("/Search/Approver/List/{companyId:int}/{businessUnit:int}/{cartId:int}/{filter}", (HttpContext context, int companyId, int businessUnit, int cartId, string filter) =>
            {
                lock (store.Sync) return Http.Json(Approvers(store, context.User(), companyId, filter));
            });
            api.MapPost("/Search/Approver/List/{companyId:int}/{businessUnit:int}/{filter}", async (HttpContext context, int companyId, int businessUnit, string filter) =>
            {
                var centres = await Http.Body<List<CostCenter>>(context.Request) ?? new List<CostCenter>();
                if (centres.Any(c => store.Company.CostCenters.All(s => s.Id != c.Id))) return Http.Error(400, "A cost centre is not known.", "CostCenters");
                lock (store.Sync) return Http.Json(Approvers(store, context.User(), companyId, filter));
            });
        }

        private static void MapPayment(RouteGroupBuilder api, Store store)
        {
            api.MapGet("/SettlementCard/Default/{includeExpired:bool}/{includeInactive:bool}", (HttpContext context, bool includeExpired, bool includeInactive) =>
            {
                lock (store.Sync)
                {
                    var cards = SettlementCards(store, context.Session(), context.User(), includeExpired, includeInactive);
                    return Http.Json(cards.FirstOrDefault(c => c.Active && context.User().Cards.Any(x => x.Id == c.Guid && x.IsDefault)) ?? cards.FirstOrDefault());
                }
            });
            api.MapPost("/SettlementCard/List", async (HttpContext context) =>
            {
                var options = await Http.Body<CardOptions>(context.Request) ?? new CardOptions();
                lock (store.Sync)
                {
                    var users = (options.Travellers ?? new List<TravellerBase>()).Select(t => store.UserById(t.Id)).Where(u => u != null).DefaultIfEmpty(context.User()).Distinct();
                    return Http.Json(users.SelectMany(u => SettlementCards(store, context.Session(), u, options.IncludeExpired, options.IncludeInactive)).ToList());
                }
            });
            api.MapPost("/SettlementCard/Add", Task<IResult> (HttpContext context) => AddSettlementCard(store, context, temporary: false));
            api.MapPost("/SettlementCard/Add/Temp", Task<IResult> (HttpContext context) => AddSettlementCard(store, context, temporary: true));
        }

        private static void MapNotification(RouteGroupBuilder api, Store store)
        {
            api.MapPost("/Push/Register", async (HttpContext context) =>
            {
                var device = await Http.Body<UserDevice>(context.Request);
                if (string.IsNullOrWhiteSpace(device?.PushToken)) return Http.Error(400, "A push token is required.", "PushToken");
                lock (store.Sync)
                {
                    foreach (var user in store.Users) user.Devices.RemoveAll(d => d.PushToken == device.PushToken);
                    context.User().Devices.Add(device);
                    return Http.Text(store.NextId());
                }
            });
            api.MapPost("/Push/Deregister", (HttpContext context, string pushToken) =>
            {
                lock (store.Sync)
                {
                    var removed = context.User().Devices.RemoveAll(d => d.PushToken == pushToken);
                    return removed == 0 ? Http.Error(404, "This device is not registered.") : Results.Ok();
                }
            });
            api.MapGet("/Push/List", (HttpContext context) =>
            {
                lock (store.Sync) return Http.Json(context.User().Notifications.OrderByDescending(n => n.DateCreated).ToList());
            });
            api.MapPost("/Push/MarkAsRead", async (HttpContext context) =>
            {
                var ids = await Http.Body<List<int>>(context.Request) ?? new List<int>();
                lock (store.Sync)
                {
                    var marked = 0;
                    foreach (var notification in context.User().Notifications.Where(n => ids.Contains(n.Id) && !n.IsRead))
                    {
                        notification.IsRead = true;
                        notification.ReadTimestamp = notification.LastUpdated = DateTime.Now;
                        marked++;
                    }
                    return Http.Text(marked > 0 ? "true" : "false");
                }
            });
        }

        #region Claims

        public static Status<CartStatusType> Status(CartStatusType type)
        {
            var colour = type switch
            {
                CartStatusType.Open or CartStatusType.OpenTravel => "#2E86DE",
                CartStatusType.Approval or CartStatusType.ApprovalTravel => "#F39C12",
                CartStatusType.Rejected or CartStatusType.RejectedTravel or CartStatusType.FailedBooking => "#E74C3C",
                _ => "#27AE60"
            };
            var description = Regex.Replace(type.ToString(), "(?<=[a-z])([A-Z])", " $1");
            return new Status<CartStatusType> { Type = type, Description = description, Colour = colour };
        }

        private static ExpenseCart Claim(Store store, SeedUser user, int cartId)
        {
            return store.ExpenseCarts.FirstOrDefault(c => c.Id == cartId && (c.User.Id == user.Id || store.Approvals.Any(a => a.CartId == c.Id && a.ApproverIds.Contains(user.Id))));
        }

        private static bool Editable(ExpenseCart cart) => cart.Status.Type == CartStatusType.Open || cart.Status.Type == CartStatusType.Rejected;

        private static ExpenseCart Copy(ExpenseCart cart)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ExpenseCart>(Newtonsoft.Json.JsonConvert.SerializeObject(cart));
        }

        private static ExpenseCategoryRules Rules(SeedCategory category)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ExpenseCategoryRules>(Newtonsoft.Json.JsonConvert.SerializeObject(category));
        }

        private static string CheckItems(Store store, int businessUnitId, List<ExpenseCartItem> items)
        {
            foreach (var item in items ?? new List<ExpenseCartItem>())
            {
                var category = store.Company.ExpenseCategories.FirstOrDefault(c => c.Id == item.Category?.Id);
                if (category == null) return "Choose an expense category for every line.";
                var foreign = !string.IsNullOrEmpty(item.ForeignCurrencyCode) && item.ForeignCurrencyCode != store.Company.CurrencyCode;
                if (foreign && store.Rate(item.ForeignCurrencyCode) == 0) return $"No exchange rate is known for {item.ForeignCurrencyCode}.";
                var amount = foreign ? item.ForeignCurrencyAmount ?? 0 : item.LocalAmount;
                if (category.Quantity == null && amount <= 0) return "Every line needs an amount above zero.";
                if (category.Quantity != null && item.Quantity <= 0) return $"Enter the number of {category.Quantity.Description.ToLowerInvariant()}.";
                if (category.AttachmentRequired && (item.Attachments == null || item.Attachments.Count == 0) && string.IsNullOrWhiteSpace(item.NoReceiptReason))
                {
                    return $"{category.Description} needs a receipt or a reason why there is none.";
                }
                var error = CheckAllocations(store, businessUnitId, item.CostCenterAllocations, amount);
                if (error != null) return error;
            }
            return null;
        }

        private static string CheckAllocations(Store store, int businessUnitId, List<CostCenterAllocation> allocations, decimal amount)
        {
            if (allocations == null || allocations.Count == 0) return null;
            if (allocations.Any(a => store.Company.CostCenters.All(c => c.Id != a.Id))) return "A cost centre is not known.";
            var percentage = allocations.Sum(a => a.Percentage);
            if (percentage != 0 && percentage != 100) return "The cost centre split must add up to 100%.";
            return null;
        }

        /// <summary>Numbers the line, prices it in the company currency with the seed's rates and takes its receipts off the receipt list.</summary>
        private static void AddItem(Store store, ExpenseCart cart, ExpenseCartItem item)
        {
            var category = store.Company.ExpenseCategories.First(c => c.Id == item.Category.Id);
            item.ItemNumber = (short)(cart.Items.Select(i => (int)i.ItemNumber).DefaultIfEmpty(0).Max() + 1);
            item.Category = Rules(category);
            item.CurrencyCode = store.Company.CurrencyCode;
            if (category.Quantity != null)
            {
                item.LocalAmount = Math.Round(item.Quantity * category.Quantity.Rate * store.Rate(category.Quantity.CurrencyCode) / store.Rate(store.Company.CurrencyCode), 2);
                item.AppliedExchangeRate = 1;
            }
            else if (!string.IsNullOrEmpty(item.ForeignCurrencyCode) && item.ForeignCurrencyCode != store.Company.CurrencyCode)
            {
                item.AppliedExchangeRate = store.Rate(item.ForeignCurrencyCode) / store.Rate(store.Company.CurrencyCode);
                item.LocalAmount = Math.Round((item.ForeignCurrencyAmount ?? 0) * item.AppliedExchangeRate, 2);
            }
            else
            {
                item.AppliedExchangeRate = 1;
                item.Quantity = item.Quantity <= 0 ? 1 : item.Quantity;
            }
            item.Sector = new Sector { Type = SectorType.ExpenseClaims, Description = "Expense claim" };
            item.Status = new Status<CartItemStatusType> { Type = CartItemStatusType.ItemOpen, Description = "Open" };
            item.SegmentGuid = item.SegmentGuid == Guid.Empty ? Guid.NewGuid() : item.SegmentGuid;
            item.DateCreated = item.DateCreated == default ? DateTime.Now : item.DateCreated;
            item.LastModified = DateTime.Now;
            item.CostCenterAllocations ??= cart.DefaultAllocationSplit;
            item.Attachments ??= new List<FileAttachmentOcrDetail>();
            // A file sent with the line and not uploaded before is kept as a new attachment.
            foreach (var sent in item.Attachments.Where(a => a.Guid == Guid.Empty && a.FileBytes?.Length > 0))
            {
                var stored = store.AddAttachment(cart.User.Id, sent.TypeId ?? 0, sent.FileName + (string.IsNullOrEmpty(sent.FileExt) ? "" : "." + sent.FileExt), sent.MimeType, sent.FileBytes);
                (sent.Guid, sent.Id, sent.FileBytes) = (stored.Guid, stored.Id, null);
            }
            foreach (var receipt in store.Receipts.Where(r => item.Attachments.Any(a => a.Guid == r.Receipt.Guid))) receipt.UsedInClaim = true;
            cart.Items.Add(item);
            cart.LastModified = DateTime.Now;
        }

        private static async Task<IResult> ChangeItems(Store store, HttpContext context, bool replace)
        {
            var sent = await Http.Body<ExpenseCart>(context.Request);
            lock (store.Sync)
            {
                var user = context.User();
                var cart = sent == null ? null : store.ExpenseCarts.FirstOrDefault(c => c.User.Id == user.Id && (c.Id == sent.Id || (sent.Guid != Guid.Empty && c.Guid == sent.Guid)));
                if (cart == null) return Http.Error(404, "No claim has this id.");
                if (!Editable(cart)) return Http.Error(400, "A submitted claim cannot be changed.");
                var error = CheckItems(store, cart.BusinessUnit.Id, sent.Items);
                if (error != null) return Http.Error(400, error, "Items");
                foreach (var item in sent.Items)
                {
                    if (replace)
                    {
                        var old = cart.Items.FirstOrDefault(i => i.ItemNumber == item.ItemNumber);
                        if (old == null) return Http.Error(404, "No claim line has this number.");
                        var number = old.ItemNumber;
                        cart.Items.Remove(old);
                        foreach (var receipt in store.Receipts.Where(r => old.Attachments.Any(a => a.Guid == r.Receipt.Guid) && item.Attachments.All(a => a.Guid != r.Receipt.Guid))) receipt.UsedInClaim = false;
                        item.DateCreated = old.DateCreated;
                        AddItem(store, cart, item);
                        item.ItemNumber = number;
                        cart.Items = cart.Items.OrderBy(i => i.ItemNumber).ToList();
                    }
                    else
                    {
                        AddItem(store, cart, item);
                    }
                }
                if (sent.DefaultAllocationSplit != null && sent.DefaultAllocationSplit.Count > 0) cart.DefaultAllocationSplit = sent.DefaultAllocationSplit;
                store.Touch(user, "Expenses");
                return Http.Json(new CartResponse { Id = cart.Id, SessionGuid = context.Session().Uid, RotateGuid = context.Session().RotateGuid, Status = cart.Status.Description, Message = replace ? "The claim line was updated." : "The claim line was added." });
            }
        }

        private static ExpenseSummaryOverview Summary(Store store, SeedUser user)
        {
            var overview = new ExpenseSummaryOverview();
            foreach (var cart in store.ExpenseCarts.Where(c => c.User.Id == user.Id).OrderByDescending(c => c.LastModified))
            {
                var total = cart.Items.Sum(i => i.LocalAmount);
                var isAdvance = cart.Items.Count > 0 && cart.Items.All(i => i.Category?.Group == "Advance");
                var summary = new ValdaDor.Mobile.Services.Models.Expense.Summary.User { Id = user.Id, Guid = user.Guid, Name = user.FullName };
                var last = cart.Items.Select(i => i.SlipDate).DefaultIfEmpty(cart.DateCreated).Max();
                if (isAdvance)
                {
                    overview.ForexClaims.Add(new ForexClaimSummary
                    {
                        CartId = cart.Id, CartGuid = cart.Guid, Reference = cart.Reference, Name = cart.Name, Currency = cart.Currency, User = summary, LastExpenseDate = last, Status = cart.Status,
                        AmountReceived = cart.Status.Type == CartStatusType.Reimbursed ? total : 0,
                        AmountOutstanding = cart.Status.Type == CartStatusType.Reimbursed ? 0 : total,
                        TotalTravelCost = total
                    });
                }
                else
                {
                    overview.ExpenseClaims.Add(new ExpenseClaimSummary
                    {
                        CartId = cart.Id, CartGuid = cart.Guid, Reference = cart.Reference, Name = cart.Name, Currency = cart.Currency, User = summary, LastExpenseDate = last, Status = cart.Status,
                        HasTravelSectors = cart.Items.Any(i => i.LinkedTrip != null), TotalLineItems = cart.Items.Count, TotalDue = total
                    });
                }
                var s = overview.Summary;
                switch (cart.Status.Type)
                {
                    case CartStatusType.Open when isAdvance: s.OpenForexQuantity++; s.OpenForexTotal += total; break;
                    case CartStatusType.Open: s.OpenExpenseQuantity++; s.OpenExpenseTotal += total; break;
                    case CartStatusType.Rejected: s.RejectedQuantity++; s.RejectedTotal += total; break;
                    case CartStatusType.Approval: s.ApprovalQuantity++; s.ApprovalTotal += total; break;
                    case CartStatusType.Verified: s.FinanceQuantity++; s.FinanceTotal += total; break;
                    case CartStatusType.Reimbursed: s.ReimbursedQuantity++; s.ReimbursedTotal += total; break;
                }
                s.TotalQuantity++;
            }
            return overview;
        }

        #endregion

        #region Receipts

        private static IEnumerable<ReceiptAttachment> LiveReceipts(Store store, SeedUser user)
        {
            return store.Receipts.Where(r => r.UserId == user.Id && !r.Deleted && !r.UsedInClaim).Select(r => r.Receipt).OrderByDescending(r => r.ReceiptDate);
        }

        private static void SyncReceipt(Store store, SeedUser user, ReceiptAttachment receipt)
        {
            var stored = store.Receipts.FirstOrDefault(r => r.UserId == user.Id
                && ((receipt.ReceiptId > 0 && r.Receipt.ReceiptId == receipt.ReceiptId) || (receipt.OfflineSyncGuid != Guid.Empty && r.Receipt.OfflineSyncGuid == receipt.OfflineSyncGuid)));
            if (stored?.Deleted == true) return;
            // A receipt captured offline brings its image along; it becomes an attachment here.
            var attachment = store.Attachments.FirstOrDefault(a => a.Guid == receipt.Guid && receipt.Guid != Guid.Empty);
            if (attachment == null && receipt.FileBytes != null && receipt.FileBytes.Length > 0)
            {
                attachment = store.AddAttachment(user.Id, (short)AttachmentType.Image, (receipt.FileName ?? "receipt") + "." + (receipt.FileExt ?? "jpg"), receipt.MimeType, receipt.FileBytes);
                Ocr.Read(store, user, attachment, receipt);
            }
            if (attachment != null)
            {
                receipt.Guid = attachment.Guid;
                receipt.Id = attachment.Id;
                receipt.FileName = attachment.FileName;
                receipt.FileExt = attachment.FileExt;
                receipt.MimeType = attachment.MimeType;
                receipt.TypeId = attachment.TypeId;
            }
            receipt.FileBytes = null;
            receipt.Category = receipt.Category == null ? null : store.Company.ExpenseCategories.Where(c => c.Id == receipt.Category.Id).Select(Rules).FirstOrDefault();
            receipt.Currency = string.IsNullOrEmpty(receipt.Currency) ? store.Company.CurrencyCode : receipt.Currency;
            receipt.LastModified = DateTime.Now;
            if (stored == null)
            {
                receipt.ReceiptId = store.NextId();
                receipt.CreatedDate = DateTime.Now;
                receipt.ReceiptDate = receipt.ReceiptDate == default ? DateTime.Now : receipt.ReceiptDate;
                store.Receipts.Add(new StoredReceipt { UserId = user.Id, Receipt = receipt });
            }
            else
            {
                receipt.ReceiptId = stored.Receipt.ReceiptId;
                receipt.CreatedDate = stored.Receipt.CreatedDate;
                stored.Receipt = receipt;
            }
        }

        #endregion

        private static List<FlowTypeCompanyUser> Flows(Store store, List<SeedFlow> flows, int companyId)
        {
            if (companyId != store.Company.Id) return new List<FlowTypeCompanyUser>();
            return flows.Select(f => new FlowTypeCompanyUser
            {
                Id = f.Id,
                FlowTypeName = f.FlowTypeName,
                IsActive = f.IsActive,
                IsMandatory = f.IsMandatory,
                Users = f.ApproverIds.Select(store.UserById).Where(u => u != null).Select(u => new FlowTypeUser { UserId = u.Id, UserName = u.FullName, BUnitCompanyId = u.Company.BUnitId ?? 0, MaxLimitValue = u.Profile.ApprovalLimit }).ToList()
            }).ToList();
        }

        private static List<Approver> Approvers(Store store, SeedUser user, int companyId, string filter)
        {
            return store.Users.Where(u => companyId == store.Company.Id && u != user && u.UserTypes.Contains((int)UserTypes.Approver) && Http.Matches(filter == "*" ? null : filter, u.FullName, u.Profile.Email))
                .Select(u => new Approver { Id = u.Id, FirstName = u.Profile.Firstname, LastName = u.Profile.Surname, EmailAddress = u.Profile.Email }).ToList();
        }

        private static List<SettlementCard> SettlementCards(Store store, Session session, SeedUser user, bool includeExpired, bool includeInactive)
        {
            var cards = user.Cards.Select(c => new SettlementCard
            {
                Guid = c.Id, Description = c.Alias, Type = c.Type, Active = c.IsActive, CompanyGuid = store.Company.Guid, UserId = user.Id, CardHolder = c.HolderName,
                CardProvider = c.Type, CardNumber = Last4(c.Number), ExpiryMonth = c.ExpiryMonth, ExpiryYear = c.ExpiryYear
            }).Concat(user.SettlementCards.Where(c => c.AppliesToSessionGuid == Guid.Empty || c.AppliesToSessionGuid == session.Uid));
            return cards.Where(c => (includeInactive || c.Active) && (includeExpired || new DateTime(Math.Max(c.ExpiryYear, 1), Math.Clamp(c.ExpiryMonth, 1, 12), 1).AddMonths(1) > DateTime.Today)).ToList();
        }

        private static string Last4(string number) => number == null || number.Length <= 4 ? number : new string('*', number.Length - 4) + number.Substring(number.Length - 4);

        private static async Task<IResult> AddSettlementCard(Store store, HttpContext context, bool temporary)
        {
            var card = await Http.Body<SecureSettlementCard>(context.Request);
            var digits = new string((card?.CardNumber ?? "").Where(char.IsDigit).ToArray());
            if (digits.Length < 12) return Http.Error(400, "The card number is not valid.", "CardNumber");
            if (card.ExpiryMonth < 1 || card.ExpiryMonth > 12 || new DateTime(Math.Max(card.ExpiryYear, 1), card.ExpiryMonth, 1).AddMonths(1) <= DateTime.Today) return Http.Error(400, "The card has expired.", "ExpiryMonth");
            if (!Regex.IsMatch(card.Cvc ?? "", "^[0-9]{3,4}$")) return Http.Error(400, "The security code is not valid.", "Cvc");
            if (string.IsNullOrWhiteSpace(card.CardHolder)) return Http.Error(400, "The card holder is required.", "CardHolder");
            lock (store.Sync)
            {
                var user = context.User();
                var saved = new SettlementCard
                {
                    Guid = Guid.NewGuid(), Description = string.IsNullOrEmpty(card.Description) ? "Card ending " + digits[^4..] : card.Description, Type = card.Type, Active = true,
                    CompanyGuid = store.Company.Guid, UserId = user.Id, CardHolder = card.CardHolder, CardProvider = card.CardProvider, CardNumber = Last4(digits),
                    AppliesToSessionGuid = temporary ? context.Session().Uid : Guid.Empty, CardInPocket = card.CardInPocket, NoCompanyCard = card.NoCompanyCard,
                    ExpiryMonth = card.ExpiryMonth, ExpiryYear = card.ExpiryYear
                };
                user.SettlementCards.Add(saved);
                return Http.Json(saved);
            }
        }
    }

    /// <summary>Approval requests: submission, the approver's list and the decision.</summary>
    public static class Approvals
    {
        public static string Submit(Store store, SeedUser user, string reference, ApprovalSubmission submission)
        {
            var claim = store.ExpenseCarts.FirstOrDefault(c => c.User.Id == user.Id && string.Equals(c.Reference, reference, StringComparison.OrdinalIgnoreCase));
            var trip = store.TravelCarts.FirstOrDefault(c => c.User.Id == user.Id && string.Equals(c.Reference, reference, StringComparison.OrdinalIgnoreCase));
            if (claim == null && trip == null) return "No claim or trip has this reference.";
            if (claim != null && claim.Status.Type != CartStatusType.Open && claim.Status.Type != CartStatusType.Rejected) return "This claim was already submitted.";
            if (claim != null && claim.Items.Count == 0) return "Add at least one line before submitting the claim.";
            if (trip != null && trip.Status.Type != CartStatusType.OpenTravel && trip.Status.Type != CartStatusType.RejectedTravel) return "This trip was already submitted.";
            var flows = claim != null ? store.Company.ExpenseFlows : store.Company.TravelFlows;
            var chosen = submission.FlowTypes?.Select(f => f.Id).ToList() ?? new List<int>();
            var approverIds = flows.Where(f => f.IsMandatory || chosen.Contains(f.Id)).SelectMany(f => f.ApproverIds)
                .Concat(submission.FlowTypes?.Where(f => flows.All(x => x.Id != f.Id) && int.TryParse(f.Value, out _)).Select(f => int.Parse(f.Value)) ?? Enumerable.Empty<int>())
                .Concat(user.ApproverIds).Where(id => id != user.Id && store.UserById(id) != null).Distinct().ToList();
            if (approverIds.Count == 0) return "No approver is set up for you.";
            var approval = Start(store, user, claim?.Id ?? trip.Id, trip != null, approverIds, submission.NotesToApprover);
            if (claim != null) { claim.Status = ExpenseEndpoints.Status(CartStatusType.Approval); claim.ApprovalGuid = approval.FlowGuid; claim.LastModified = DateTime.Now; }
            else { trip.Status = ExpenseEndpoints.Status(CartStatusType.ApprovalTravel); trip.ApprovalGuid = approval.FlowGuid; trip.LastModified = DateTime.Now; }
            return null;
        }

        public static ApprovalRequest Start(Store store, SeedUser requester, int cartId, bool isTravel, List<int> approverIds, string notes)
        {
            var approval = new ApprovalRequest { Id = store.NextId(), FlowGuid = Guid.NewGuid(), CartId = cartId, IsTravel = isTravel, RequesterId = requester.Id, ApproverIds = approverIds, Notes = notes, Started = DateTime.Now };
            store.Approvals.Add(approval);
            foreach (var approver in approverIds.Select(store.UserById))
            {
                store.Notify(approver, "Approval needed", $"{requester.FullName} asks for your approval.", new PushPayload { CartId = cartId, ApprovalGuid = approval.FlowGuid });
                store.Touch(approver, "Approvals");
            }
            return approval;
        }

        public static string Decide(Store store, ApprovalRequest approval, SeedUser approver, bool approve, string comment)
        {
            if (approval.Decision != null) return $"This request was already {approval.Decision.ToLowerInvariant()}.";
            approval.Decision = approve ? "Approved" : "Declined";
            approval.DecidedBy = approver.Id;
            var requester = store.UserById(approval.RequesterId);
            string reference;
            Guid? tripGuid = null;
            if (approval.IsTravel)
            {
                var trip = store.TravelCarts.First(c => c.Id == approval.CartId);
                trip.Status = ExpenseEndpoints.Status(approve ? CartStatusType.TripReadyTravel : CartStatusType.RejectedTravel);
                trip.LastModified = DateTime.Now;
                reference = trip.Reference;
                tripGuid = trip.Guid;
            }
            else
            {
                var claim = store.ExpenseCarts.First(c => c.Id == approval.CartId);
                claim.Status = ExpenseEndpoints.Status(approve ? CartStatusType.Verified : CartStatusType.Rejected);
                claim.LastModified = DateTime.Now;
                reference = claim.Reference;
            }
            store.Notify(requester, approve ? "Approved" : "Declined", $"{approver.FullName} {approval.Decision.ToLowerInvariant()} {reference}." + (string.IsNullOrWhiteSpace(comment) ? "" : " " + comment), new PushPayload { CartId = approval.CartId, CartGuid = tripGuid, ApprovalGuid = approval.FlowGuid });
            store.Touch(requester, approval.IsTravel ? "Trips" : "Expenses");
            store.Touch(approver, "Approvals");
            return null;
        }

        /// <summary>One row of the older service's approval list.</summary>
        public static Dictionary<string, object> ListItem(Store store, ApprovalRequest approval, SeedUser approver, string baseUrl)
        {
            var requester = store.UserById(approval.RequesterId);
            string reference, name;
            DateTime first, last;
            int sector;
            List<string> travellers;
            if (approval.IsTravel)
            {
                var trip = store.TravelCarts.FirstOrDefault(c => c.Id == approval.CartId);
                if (trip == null) return null;
                reference = trip.Reference; name = trip.Name; first = TravelEndpoints.FirstDate(trip); last = trip.LastTravelDate ?? first; sector = (int)SectorType.Air;
                travellers = trip.Travellers.Select(t => $"{t.FirstName} {t.LastName}").ToList();
            }
            else
            {
                var claim = store.ExpenseCarts.FirstOrDefault(c => c.Id == approval.CartId);
                if (claim == null) return null;
                reference = claim.Reference; name = claim.Name; first = claim.Items.Select(i => i.SlipDate).DefaultIfEmpty(claim.DateCreated).Min(); last = claim.Items.Select(i => i.SlipDate).DefaultIfEmpty(claim.DateCreated).Max();
                sector = (int)SectorType.ExpenseClaims; travellers = new List<string> { requester.FullName };
            }
            var status = approval.Decision ?? "Awaiting approval";
            return new Dictionary<string, object>
            {
                ["approval_id"] = approval.Id,
                ["cart_CartID"] = approval.CartId,
                ["cart_Guid"] = approval.IsTravel ? store.TravelCarts.First(c => c.Id == approval.CartId).Guid : store.ExpenseCarts.First(c => c.Id == approval.CartId).Guid,
                ["flow_GUID"] = approval.FlowGuid,
                ["cart_TripRef"] = reference,
                ["cadd_TripName"] = name,
                ["cadd_FirstTravelDate"] = first,
                ["cadd_LastTravelDate"] = last,
                ["flow_StartedDate"] = approval.Started.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture),
                ["cadd_ExpiryDate"] = approval.Started.AddDays(7),
                ["cadd_ExpiryDate_DateTime"] = approval.Started.AddDays(7),
                // A super approval is one the user sees through super-user rights, not as an assigned approver.
                ["IsSuperuser"] = approver.IsSuperUser && !approval.ApproverIds.Contains(approver.Id),
                ["stat_Status"] = status,
                ["stat_Severity"] = approval.Decision == null ? "Warning" : approval.Decision == "Approved" ? "Success" : "Error",
                ["stat_HeaderColour"] = approval.Decision == null ? "#F39C12" : approval.Decision == "Approved" ? "#27AE60" : "#E74C3C",
                ["ApprovalURL"] = $"{baseUrl}Approval/Approval.aspx?userGuid={approver.Guid}&flowGuid={approval.FlowGuid}",
                ["PaxString"] = string.Join(", ", travellers),
                ["Travellers"] = travellers.Select(t => new { TravellerName = t }).ToList(),
                ["ApproveTravellers"] = string.Join(", ", travellers),
                ["IsTravel"] = approval.IsTravel,
                ["ciadd_SectorTypeID"] = sector
            };
        }

        /// <summary>The approval page's body: what is asked for, and the approve and decline buttons.</summary>
        public static string Summary(Store store, ApprovalRequest approval)
        {
            var html = new StringBuilder();
            var requester = store.UserById(approval.RequesterId);
            string Encode(object value) => System.Net.WebUtility.HtmlEncode(Convert.ToString(value, CultureInfo.InvariantCulture));
            html.Append($"<p>Requested by {Encode(requester.FullName)} on {approval.Started:yyyy-MM-dd}.</p>");
            if (approval.IsTravel)
            {
                var trip = store.TravelCarts.First(c => c.Id == approval.CartId);
                html.Append($"<h2>{Encode(trip.Reference)} {Encode(trip.Name)}</h2><ul>");
                foreach (var item in trip.Items.OfType<AirCartItem>()) html.Append($"<li>{Encode(item.Description)}</li>");
                html.Append("</ul>");
            }
            else
            {
                var claim = store.ExpenseCarts.First(c => c.Id == approval.CartId);
                html.Append($"<h2>{Encode(claim.Reference)} {Encode(claim.Name)}</h2><ul>");
                foreach (var item in claim.Items) html.Append($"<li>{Encode(item.Category?.Description)}: {Encode(item.CurrencyCode)} {item.LocalAmount:0.00} {Encode(item.Reason)}</li>");
                html.Append($"</ul><p>Total: {Encode(claim.Currency)} {claim.Items.Sum(i => i.LocalAmount):0.00}</p>");
            }
            if (!string.IsNullOrWhiteSpace(approval.Notes)) html.Append($"<p>Notes: {Encode(approval.Notes)}</p>");
            if (approval.Decision != null)
            {
                html.Append($"<p>Status: {approval.Decision}</p>");
            }
            else
            {
                html.Append("<form method=\"post\"><textarea name=\"comment\" placeholder=\"Comment\"></textarea>")
                    .Append("<button name=\"decision\" value=\"approve\">Approve</button><button name=\"decision\" value=\"decline\">Decline</button></form>");
            }
            return html.ToString();
        }
    }

    /// <summary>
    /// Reads a receipt the way the OCR step would: from text receipts it takes the supplier (first
    /// line), the invoice number and the total; an image it cannot read is marked invalid.
    /// </summary>
    public static class Ocr
    {
        public static void Read(Store store, SeedUser user, StoredAttachment attachment, FileAttachmentOcrDetail detail)
        {
            var text = attachment.MimeType.StartsWith("text/") ? Encoding.UTF8.GetString(attachment.Bytes) : null;
            var amount = text == null ? null : Regex.Match(text, @"total[^0-9]*([0-9]+(?:[.,][0-9]{2})?)", RegexOptions.IgnoreCase);
            if (amount == null || !amount.Success)
            {
                detail.Status = OcrStatusType.Failure;
                detail.OcrDisplayStatus = OcrDisplayStatusType.InvalidReceipt;
                return;
            }
            var supplier = text.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0);
            var invoice = Regex.Match(text, @"invoice\s*(?:no\.?|number|#)?\s*[:#]?\s*([A-Za-z0-9-]+)", RegexOptions.IgnoreCase);
            detail.Supplier = supplier;
            detail.Amount = decimal.Parse(amount.Groups[1].Value.Replace(',', '.'), CultureInfo.InvariantCulture);
            detail.InvoiceNo = invoice.Success ? invoice.Groups[1].Value : null;
            var duplicate = detail.InvoiceNo != null && store.Receipts.Any(r => r.UserId == user.Id && !r.Deleted && r.Receipt.InvoiceNo == detail.InvoiceNo && r.Receipt.Supplier == supplier);
            detail.OcrValues = new OcrValues { SupplierName = supplier, Amount = detail.Amount, InvoiceNo = detail.InvoiceNo, IsDuplicate = duplicate };
            detail.Status = duplicate ? OcrStatusType.Warning : OcrStatusType.Successful;
            detail.OcrDisplayStatus = duplicate ? OcrDisplayStatusType.PotentialDuplicateReceipt : OcrDisplayStatusType.Successful;
        }
    }
}
