// Stand-in for the older mobile service (Login/token, Approval/Approval_Lst, Feedback, Dashboard,
// UserProfile/UserRating_Ins) and for the central web service's approval and rewards web pages
// (Approval/Approval.aspx, travel/RewardsSSO.aspx), which the app shows in a web view.
using System.Net;
using Newtonsoft.Json.Linq;
using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Mobile.Services.Models.Enums.StatusTypes;

namespace BackendServer
{
    public static class OldServiceEndpoints
    {
        public static void Map(WebApplication app, Store store)
        {
            app.MapPost("/Login/token", async (HttpRequest request) =>
            {
                var form = await request.ReadFormAsync();
                if (form["grant_type"] != "password")
                {
                    return Results.Json(new { error = "unsupported_grant_type", error_description = "Only the password grant is served." }, statusCode: 400);
                }
                lock (store.Sync)
                {
                    var answer = Auth.Token(store, form["username"], form["password"], string.Equals(form["IsOtpLogin"], "True", StringComparison.OrdinalIgnoreCase));
                    return answer == null
                        ? Results.Json(new { error = "invalid_grant", error_description = "The user name or password is incorrect." }, statusCode: 400)
                        : Http.Json(answer);
                }
            });

            var api = app.MapGroup("").RequireBearer(store);

            api.MapPost("/Approval/Approval_Lst", async (HttpContext context) =>
            {
                var body = await Http.Body<JObject>(context.Request) ?? new JObject();
                var allTrips = body.Value<bool?>("AllTrips") ?? false;
                var baseUrl = $"{context.Request.Scheme}://{context.Request.Host}/";
                lock (store.Sync)
                {
                    var user = context.User();
                    var list = store.Approvals.Where(a => (a.ApproverIds.Contains(user.Id) || user.IsSuperUser) && (allTrips || a.Decision == null))
                        .OrderByDescending(a => a.Started)
                        .Select(a => Approvals.ListItem(store, a, user, baseUrl))
                        .Where(x => x != null)
                        .ToList();
                    return Http.Json(list);
                }
            });

            api.MapPost("/Dashboard/Dashboard_Sel", (HttpContext context) =>
            {
                lock (store.Sync)
                {
                    var user = context.User();
                    var trips = store.TravelCarts.Where(c => c.User.Id == user.Id).ToList();
                    var claims = store.ExpenseCarts.Where(c => c.User.Id == user.Id && c.Status.Type == CartStatusType.Open).ToList();
                    var passport = user.Documents.Where(d => d.Type == "P").OrderByDescending(d => d.Expiry).FirstOrDefault();
                    return Http.Json(new Dictionary<string, object>
                    {
                        ["UpcomingTrips"] = trips.Count(t => t.Status.Type == CartStatusType.TripReadyTravel && t.LastTravelDate >= DateTime.Today),
                        ["PendingTrips"] = trips.Count(t => t.Status.Type == CartStatusType.ApprovalTravel),
                        ["ErrorTrips"] = trips.Count(t => t.Status.Type == CartStatusType.FailedBooking || t.Status.Type == CartStatusType.Error),
                        ["WaitingApproval"] = store.Approvals.Count(a => a.Decision == null && a.ApproverIds.Contains(user.Id)),
                        ["AddressCount"] = user.Addresses.Count,
                        ["PassportCount"] = user.Documents.Count(d => d.Type == "P"),
                        ["DriversCount"] = user.Documents.Count(d => d.Type == "D"),
                        ["VisaCount"] = user.Documents.Count(d => d.Type == "V"),
                        ["VaccinationCount"] = user.Documents.Count(d => d.Type == "H"),
                        ["LoyaltyCount"] = user.Loyalties.Count,
                        ["CarCount"] = user.Cars.Count,
                        ["ForexAdvanceCount"] = claims.Count(c => c.Items.Any(i => i.Category?.Group == "Advance")),
                        ["TripExpenseCount"] = claims.Count(c => c.Items.Any(i => i.LinkedTrip != null)),
                        ["GeneralExpenseCount"] = claims.Count(c => c.Items.All(i => i.LinkedTrip == null)),
                        ["PassportWarning"] = passport?.Expiry != null && passport.Expiry < DateTime.Today.AddMonths(6),
                        ["PassportExpired"] = passport?.Expiry != null && passport.Expiry < DateTime.Today,
                        ["NotificationCount"] = user.Notifications.Count(n => !n.IsRead),
                        ["AllowStoredCardInPocket"] = user.Cards.Any(c => c.IsActive),
                        ["CanUseBookings"] = store.Company.OperationType.IsTravel ? "True" : "False"
                    });
                }
            });

            api.MapPost("/Dashboard/Synchronisation_Lst", async (HttpContext context) =>
            {
                var body = await Http.Body<JObject>(context.Request) ?? new JObject();
                lock (store.Sync)
                {
                    var changed = context.User().Changed;
                    var asked = body["SyncList"] as JArray ?? new JArray();
                    var due = asked.Select(item => new { Name = item.Value<string>("ServiceName"), Since = item.Value<DateTime?>("LastDateTime") })
                        .Where(x => x.Name != null && changed.TryGetValue(x.Name, out var when) && (x.Since == null || when > x.Since.Value.ToUniversalTime()))
                        .Select(x => new { ServiceName = x.Name })
                        .ToList();
                    return Http.Json(due);
                }
            });

            api.MapPost("/Feedback/Feedback_Sel", async (HttpContext context) =>
            {
                var body = await Http.Body<JObject>(context.Request) ?? new JObject();
                var guid = body.Value<string>("FeedbackGuid");
                lock (store.Sync)
                {
                    var feedback = store.Feedbacks.FirstOrDefault(f => f.Guid.ToString() == guid && f.UserId == context.User().Id);
                    if (feedback == null) return Http.Error(404, "No feedback request has this id.");
                    return Http.Json(new Dictionary<string, object>
                    {
                        ["cf_FeedbackID"] = feedback.Id,
                        ["cf_FeedbackUID"] = feedback.Guid,
                        ["cf_CartID"] = feedback.CartId,
                        ["cf_ItemNumber"] = feedback.ItemNumber,
                        ["cf_CompanyID"] = store.Company.Id,
                        ["cf_UserID"] = feedback.UserId,
                        ["cf_Type"] = "Trip",
                        ["cf_Active"] = feedback.Rating == null,
                        ["cf_Created"] = feedback.Created,
                        ["cf_Rating"] = feedback.Rating,
                        ["cf_RatingReason"] = feedback.RatingReason,
                        ["cf_RatingTimestamp"] = feedback.RatingTimestamp,
                        ["VendorName"] = feedback.VendorName,
                        ["ConsultantName"] = store.Company.TmcName
                    });
                }
            });

            api.MapPost("/Feedback/Feedback_Upd", async (HttpContext context) =>
            {
                var body = await Http.Body<JObject>(context.Request) ?? new JObject();
                var rating = body.Value<int?>("Rating");
                if (rating is not (>= 1 and <= 5)) return Http.Error(400, "The rating must be between 1 and 5.", "Rating");
                lock (store.Sync)
                {
                    var feedback = store.Feedbacks.FirstOrDefault(f => f.Guid.ToString() == body.Value<string>("FeedbackGuid") && f.UserId == context.User().Id);
                    if (feedback == null) return Http.Error(404, "No feedback request has this id.");
                    feedback.Rating = rating;
                    feedback.RatingReason = body.Value<string>("RatingReason");
                    feedback.RatingTimestamp = DateTime.Now;
                    return Http.Text("true");
                }
            });

            api.MapPost("/UserProfile/UserRating_Ins", async (HttpContext context) =>
            {
                var body = await Http.Body<JObject>(context.Request) ?? new JObject();
                var rating = body.Value<int?>("Rating");
                if (rating is not (>= 1 and <= 5)) return Http.Error(400, "The rating must be between 1 and 5.", "Rating");
                lock (store.Sync) context.User().AppRatings.Add((rating.Value, body.Value<string>("RatingReason"), DateTime.Now));
                return Http.Text("true");
            });

            MapRewards(app, store);

            // The approval page the app opens in a web view; its buttons decide the approval and then
            // send the web view to valdador://ApprovalList, which the app handles.
            app.MapMethods("/Approval/Approval.aspx", new[] { "GET", "POST" }, async (HttpContext context) =>
            {
                var query = context.Request.Query;
                Guid.TryParse(query["userGuid"], out var userGuid);
                Guid.TryParse(query["flowGuid"], out var flowGuid);
                var isMobile = string.Equals(query["isMobileApp"], "true", StringComparison.OrdinalIgnoreCase);
                string decision = null, comment = null;
                if (HttpMethods.IsPost(context.Request.Method))
                {
                    var form = await context.Request.ReadFormAsync();
                    decision = form["decision"];
                    comment = form["comment"];
                }
                string html;
                int status = 200;
                lock (store.Sync)
                {
                    var user = store.Users.FirstOrDefault(u => u.Guid == userGuid);
                    var approval = store.Approvals.FirstOrDefault(a => a.FlowGuid == flowGuid);
                    if (user == null || approval == null || !(approval.ApproverIds.Contains(user.Id) || user.IsSuperUser))
                    {
                        status = 404;
                        html = Page("Approval", "<p>This approval was not found, or it does not wait for you.</p>");
                    }
                    else if (decision != null)
                    {
                        var error = Approvals.Decide(store, approval, user, decision == "approve", comment);
                        html = error != null
                            ? Page("Approval", $"<p>{WebUtility.HtmlEncode(error)}</p>")
                            : Page("Approval", $"<p>The request was {(decision == "approve" ? "approved" : "declined")}.</p>" + (isMobile ? "<script>window.location.href='valdador://ApprovalList';</script>" : ""));
                    }
                    else
                    {
                        html = Page("Approval", Approvals.Summary(store, approval));
                    }
                }
                return Results.Content(html, "text/html", null, status);
            });
        }

        private static void MapRewards(WebApplication app, Store store)
        {
            // The rewards page the app opens in a web view: the user's loyalty memberships.
            app.MapGet("/travel/RewardsSSO.aspx", (string userGuid, string companyGuid) =>
            {
                lock (store.Sync)
                {
                    var user = store.Users.FirstOrDefault(u => u.Guid.ToString() == userGuid);
                    if (user == null || store.Company.Guid.ToString() != companyGuid)
                    {
                        return Results.Content(Page("Rewards", "<p>You are not signed in.</p>"), "text/html", null, 404);
                    }
                    var rows = string.Concat(user.Loyalties.Select(l => $"<li>{WebUtility.HtmlEncode(l.Type)}: {WebUtility.HtmlEncode(l.Number)}</li>"));
                    var body = $"<p>{WebUtility.HtmlEncode(user.FullName)}</p>" + (rows.Length == 0 ? "<p>You have no loyalty memberships yet.</p>" : $"<ul>{rows}</ul>");
                    return Results.Content(Page("Rewards", body), "text/html");
                }
            });
        }

        private static string Page(string title, string body)
        {
            return $"<!DOCTYPE html><html><head><meta name=\"viewport\" content=\"width=device-width\"><title>{title}</title></head><body><h1>{title}</h1>{body}</body></html>";
        }
    }
}
