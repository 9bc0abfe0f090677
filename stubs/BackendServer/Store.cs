// Stand-in for the data behind the central web service, the older mobile service and the maps place
// service: the seed file's shapes and the in-memory state that every endpoint reads and changes.
using Newtonsoft.Json;
using ValdaDor.Mobile.Services.Models.Approval.Flow;
using ValdaDor.Mobile.Services.Models.Auth;
using ValdaDor.Mobile.Services.Models.Cart.CartType;
using ValdaDor.Mobile.Services.Models.Category;
using ValdaDor.Mobile.Services.Models.Comments;
using ValdaDor.Mobile.Services.Models.Company;
using ValdaDor.Mobile.Services.Models.CreditCard;
using ValdaDor.Mobile.Services.Models.Expense.Receipt;
using ValdaDor.Mobile.Services.Models.Generic;
using ValdaDor.Mobile.Services.Models.Login;
using ValdaDor.Mobile.Services.Models.Master;
using ValdaDor.Mobile.Services.Models.Messages;
using ValdaDor.Mobile.Services.Models.Payment;
using ValdaDor.Mobile.Services.Models.Permissions;
using ValdaDor.Mobile.Services.Models.PushNotifications;
using ValdaDor.Mobile.Services.Models.Shared;
using ValdaDor.Mobile.Services.Models.Travel.Cart.Air;
using ValdaDor.Mobile.Services.Models.Travel.Shared;
using ValdaDor.Mobile.Services.Models.User;

namespace BackendServer
{
    public class Seed
    {
        public SeedCompany Company { get; set; }
        public List<CompanyNameSearch> OtherCompanies { get; set; }
        public List<SeedUser> Users { get; set; }
        public List<MasterExchangeRate> Currencies { get; set; }
        public List<MasterCountry> Countries { get; set; }
        public List<MasterProvince> Provinces { get; set; }
        public List<MasterBank> Banks { get; set; }
        public List<MasterLoyaltyType> LoyaltyTypes { get; set; }
        public List<MasterIdCodeValue> MealTypes { get; set; }
        public List<KeyValueIntStr> CardTypes { get; set; }
        public List<KeyValueIntStr> CompanyTypes { get; set; }
        public MobileAppVersion AppVersion { get; set; }
        public List<SiteMessage> SiteMessages { get; set; }
        public List<SeedCabin> Cabins { get; set; }
        public List<TravelSystem> TravelSystems { get; set; }
        public List<SeedCarrier> Carriers { get; set; }
        public List<SeedAirport> Airports { get; set; }
        public List<SeedFlight> Schedule { get; set; }
        public List<SeedPlace> Places { get; set; }
        public List<SeedTrip> Trips { get; set; } = new();
    }

    public class SeedCompany
    {
        public int Id { get; set; }
        public Guid Guid { get; set; }
        public string Name { get; set; }
        public string EmailDomain { get; set; }
        public int TmcId { get; set; }
        public string TmcName { get; set; }
        public string TmcHelpdeskTelephone { get; set; }
        public string TmcHelpdeskEmail { get; set; }
        public string EccHelpdeskTelephone { get; set; }
        public string EccHelpdeskTelephone2 { get; set; }
        public string EccHelpdeskEmail { get; set; }
        public string Pcc { get; set; }
        public string IataNumber { get; set; }
        public string CountryCode { get; set; }
        public string CurrencyCode { get; set; }
        public string TaxName { get; set; }
        public decimal TaxRate { get; set; }
        public SsoSettings Sso { get; set; }
        public CompanyOperationType OperationType { get; set; }
        public CompanyRules Rules { get; set; }
        public ExpensePermissions ExpensePermissions { get; set; }
        public ClaimPermissions ClaimPermissions { get; set; }
        public PasswordRequirements PasswordRules { get; set; }
        public List<BusinessUnit> BusinessUnits { get; set; }
        public List<SeedCostCenter> CostCenters { get; set; }
        public List<SeedPolicyGroup> PolicyGroups { get; set; }
        public List<SeedFlow> ExpenseFlows { get; set; }
        public List<SeedFlow> TravelFlows { get; set; }
        public bool TravelNeedsApproval { get; set; }
        public List<SeedCategory> ExpenseCategories { get; set; }
        public List<FormOfPayment> FormsOfPayment { get; set; }
        public List<CommentRule> Comments { get; set; }
    }

    public class SeedCostCenter
    {
        public int Id { get; set; }
        public int BusinessUnitId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public bool Active { get; set; }
    }

    public class SeedPolicyGroup : ValdaDor.Mobile.Services.Models.Policy.PolicyGroup
    {
        public int HighestCabinId { get; set; }
    }

    public class SeedFlow : FlowTypeCompany
    {
        public List<int> ApproverIds { get; set; }
    }

    public class SeedCategory : ExpenseCategoryRules
    {
        public bool IsAdvance { get; set; }
        public bool IsAllowance { get; set; }
        public bool IsTrip { get; set; }
        public bool IsGeneral { get; set; }
    }

    public class SeedUser
    {
        public string Password { get; set; }
        public Guid Guid { get; set; }
        public List<int> UserTypes { get; set; } = new();
        public bool IsSuperUser { get; set; }
        public List<int> ApproverIds { get; set; } = new();
        public UserProfile Profile { get; set; }
        public UserProfileAdditional Additional { get; set; }
        public UserProfileCompany Company { get; set; }
        public List<UserAddress> Addresses { get; set; } = new();
        public List<UserCar> Cars { get; set; } = new();
        public List<UserDocument> Documents { get; set; } = new();
        public List<UserLoyalty> Loyalties { get; set; } = new();
        public List<CreditCard> Cards { get; set; } = new();

        // Kept while the server runs; not in the seed.
        public UserSignatureDetail Signature { get; set; }
        public List<SettlementCard> SettlementCards { get; set; } = new();
        public HashSet<int> ReadSiteMessages { get; set; } = new();
        public List<PushNotification> Notifications { get; set; } = new();
        public List<UserDevice> Devices { get; set; } = new();
        public List<(int Rating, string Reason, DateTime When)> AppRatings { get; set; } = new();
        public Dictionary<string, DateTime> Changed { get; set; } = new();
        public bool ForcePasswordReset { get; set; }

        [JsonIgnore] public int Id => Profile.UserId;
        [JsonIgnore] public string FullName => $"{Profile.Firstname} {Profile.Surname}".Trim();
    }

    public class SeedCabin : ValdaDor.Mobile.Services.Models.Travel.Availability.Air.Cabin
    {
    }

    public class SeedCarrier : Vendor
    {
        public int SystemId { get; set; }
    }

    public class SeedAirport : MasterLocation
    {
        public bool IsDefault { get; set; }
    }

    public class SeedFlight
    {
        public string Carrier { get; set; }
        public string FlightNumber { get; set; }
        public string From { get; set; }
        public string To { get; set; }
        public string Departs { get; set; }
        public int Minutes { get; set; }
        public string Aircraft { get; set; }
        public string AircraftName { get; set; }
        public List<int> Days { get; set; }
        public List<SeedFare> Fares { get; set; }
    }

    public class SeedFare
    {
        public int CabinId { get; set; }
        public string ClassCode { get; set; }
        public string FareBasis { get; set; }
        public decimal Amount { get; set; }
        public int Seats { get; set; }
        public bool Refundable { get; set; }
    }

    /// <summary>A trip booked before the server starts: a scheduled flight some days ahead, a hotel stay on arrival, a transfer from the airport, and the reason for travel given at checkout.</summary>
    public class SeedTrip
    {
        public string Traveller { get; set; }
        public string Name { get; set; }
        public string Flight { get; set; }
        public int DaysAhead { get; set; }
        public string Hotel { get; set; }
        public int Nights { get; set; }
        public string TransferFrom { get; set; }
        public string TransferTo { get; set; }
        public Comment ReasonForTravel { get; set; }
    }

    public class SeedPlace
    {
        public string PlaceId { get; set; }
        public string Name { get; set; }
        public string Street { get; set; }
        public string Suburb { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
        public string Province { get; set; }
        public string CountryCode { get; set; }
        public string Country { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public List<string> Types { get; set; }
        [JsonIgnore] public string Address => $"{Street}, {Suburb}, {City}, {PostalCode}, {Country}";
    }

    public class Session
    {
        public Guid Uid { get; set; }
        public string AccessToken { get; set; }
        public SeedUser User { get; set; }
        public DateTime Created { get; set; }
        public DateTime Expires { get; set; }
        public Guid RotateGuid { get; set; } = Guid.NewGuid();
    }

    public class OneTimeCode
    {
        public string Code { get; set; }
        public SeedUser User { get; set; }
        public DateTime Expires { get; set; }
        public bool ForReset { get; set; }
    }

    public class StoredAttachment
    {
        public int Id { get; set; }
        public Guid Guid { get; set; }
        public int UserId { get; set; }
        public short TypeId { get; set; }
        public string FileName { get; set; }
        public string FileExt { get; set; }
        public string MimeType { get; set; }
        public byte[] Bytes { get; set; }
        public DateTime Created { get; set; }
    }

    public class StoredReceipt
    {
        public int UserId { get; set; }
        public ReceiptAttachment Receipt { get; set; }
        public bool Deleted { get; set; }
        public bool UsedInClaim { get; set; }
    }

    /// <summary>An approval waiting for (or decided by) an approver: one per submitted cart.</summary>
    public class ApprovalRequest
    {
        public int Id { get; set; }
        public Guid FlowGuid { get; set; }
        public int CartId { get; set; }
        public bool IsTravel { get; set; }
        public int RequesterId { get; set; }
        public List<int> ApproverIds { get; set; }
        public string Notes { get; set; }
        public DateTime Started { get; set; }
        public string Decision { get; set; }
        public int? DecidedBy { get; set; }
    }

    public class Feedback
    {
        public int Id { get; set; }
        public Guid Guid { get; set; }
        public int CartId { get; set; }
        public short ItemNumber { get; set; }
        public int UserId { get; set; }
        public string VendorName { get; set; }
        public DateTime Created { get; set; }
        public int? Rating { get; set; }
        public string RatingReason { get; set; }
        public DateTime? RatingTimestamp { get; set; }
    }

    public class Store
    {
        public readonly object Sync = new();
        public Seed Seed { get; }
        public List<SeedUser> Users => Seed.Users;
        public SeedCompany Company => Seed.Company;
        public Dictionary<Guid, Session> Sessions { get; } = new();
        public Dictionary<string, OneTimeCode> Codes { get; } = new(StringComparer.OrdinalIgnoreCase);
        public List<StoredAttachment> Attachments { get; } = new();
        public List<StoredReceipt> Receipts { get; } = new();
        public List<ExpenseCart> ExpenseCarts { get; } = new();
        public List<TravelCart> TravelCarts { get; } = new();
        public List<ApprovalRequest> Approvals { get; } = new();
        public List<Feedback> Feedbacks { get; } = new();
        public Dictionary<Guid, (Guid LoginSession, ValdaDor.Mobile.Services.Models.Travel.Session.TravelSession Travel)> TravelSessions { get; } = new();
        public Dictionary<Guid, Availability> Searches { get; } = new();
        private int _nextId = 1000;
        private readonly Random _random = new();

        public Store(string seedPath)
        {
            Seed = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(seedPath));
        }

        public int NextId() => Interlocked.Increment(ref _nextId);

        public string NewCode() => _random.Next(100000, 1000000).ToString();

        public SeedUser FindUser(string emailOrMobile)
        {
            var value = (emailOrMobile ?? "").Trim();
            var digits = new string(value.Where(char.IsDigit).ToArray());
            return Users.FirstOrDefault(u => string.Equals(u.Profile.Email, value, StringComparison.OrdinalIgnoreCase)
                || (digits.Length >= 9 && new string((u.Profile.MobileNo ?? "").Where(char.IsDigit).ToArray()).EndsWith(digits.Substring(digits.Length - 9))));
        }

        public SeedUser UserById(int id) => Users.FirstOrDefault(u => u.Id == id);

        public Session OpenSession(SeedUser user)
        {
            var session = new Session
            {
                Uid = Guid.NewGuid(),
                AccessToken = Convert.ToBase64String(Guid.NewGuid().ToByteArray()).TrimEnd('=').Replace('+', '-').Replace('/', '_'),
                User = user,
                Created = DateTime.UtcNow,
                Expires = DateTime.UtcNow.AddHours(8)
            };
            Sessions[session.Uid] = session;
            return session;
        }

        public Session SessionByUid(Guid uid)
        {
            if (Sessions.TryGetValue(uid, out var session) && session.Expires > DateTime.UtcNow)
            {
                return session;
            }
            // A travel session answers for the sign-in session that opened it.
            if (TravelSessions.TryGetValue(uid, out var travel))
            {
                return SessionByUid(travel.LoginSession);
            }
            return null;
        }

        public Session SessionByToken(string token)
        {
            return Sessions.Values.FirstOrDefault(s => s.AccessToken == token && s.Expires > DateTime.UtcNow);
        }

        /// <summary>Records that the user's data of a service changed (read by the older service's sync list).</summary>
        public void Touch(SeedUser user, string serviceName)
        {
            user.Changed[serviceName] = DateTime.UtcNow;
        }

        /// <summary>Adds a notification with the app link of what it is about: a request waiting for the user
        /// opens that approval, a decision opens the claim or trip it decided, a booking opens its trip.</summary>
        public void Notify(SeedUser user, string subject, string body, PushPayload payload)
        {
            var approval = Approvals.FirstOrDefault(a => a.FlowGuid == payload.ApprovalGuid);
            var trip = TravelCarts.FirstOrDefault(c => c.Id == payload.CartId && (approval == null || approval.IsTravel));
            var claim = ExpenseCarts.FirstOrDefault(c => c.Id == payload.CartId && approval != null && !approval.IsTravel);
            user.Notifications.Add(new PushNotification
            {
                Id = NextId(),
                Subject = subject,
                Body = body,
                AppLink = approval != null && approval.Decision == null ? $"Approval/View?Guid={approval.FlowGuid}"
                    : claim != null ? $"Expense/Claim/View?Guid={claim.Guid}" : trip != null ? $"Travel/Itinerary?Guid={trip.Guid}" : null,
                DateCreated = DateTime.Now,
                LastUpdated = DateTime.Now,
                Category = new PushCategory { Id = 1, Name = "General" },
                Payload = payload
            });
            Touch(user, "Notifications");
        }

        public decimal Rate(string currencyCode)
        {
            return Seed.Currencies.FirstOrDefault(c => string.Equals(c.CurrencyCode, currencyCode, StringComparison.OrdinalIgnoreCase))?.Rate ?? 0m;
        }

        public StoredAttachment AddAttachment(int userId, short typeId, string fileName, string mimeType, byte[] bytes)
        {
            var name = Path.GetFileNameWithoutExtension(fileName ?? "file");
            var ext = Path.GetExtension(fileName ?? "").TrimStart('.');
            var attachment = new StoredAttachment
            {
                Id = NextId(),
                Guid = Guid.NewGuid(),
                UserId = userId,
                TypeId = typeId,
                FileName = name,
                FileExt = ext,
                MimeType = string.IsNullOrEmpty(mimeType) ? MimeFor(ext) : mimeType,
                Bytes = bytes,
                Created = DateTime.Now
            };
            Attachments.Add(attachment);
            return attachment;
        }

        public static string MimeFor(string ext)
        {
            switch ((ext ?? "").ToLowerInvariant())
            {
                case "jpg":
                case "jpeg": return "image/jpeg";
                case "png": return "image/png";
                case "pdf": return "application/pdf";
                case "txt": return "text/plain";
                default: return "application/octet-stream";
            }
        }
    }
}
