// Stand-in for the central web service's Central/api: sign-in and sessions, passwords, site messages,
// attachments, the user's profile family and cards, and the user, company and master searches.
using ValdaDor.Mobile.Services.Models.Attachment;
using ValdaDor.Mobile.Services.Models.Auth;
using ValdaDor.Mobile.Services.Models.Company;
using ValdaDor.Mobile.Services.Models.CreditCard;
using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Mobile.Services.Models.Expense.Currency;
using ValdaDor.Mobile.Services.Models.Expense.Receipt;
using ValdaDor.Mobile.Services.Models.Generic;
using ValdaDor.Mobile.Services.Models.Login;
using ValdaDor.Mobile.Services.Models.User;

namespace BackendServer
{
    /// <summary>
    /// Map puts every route under /Central/api: sign-in, session checks, registration, forgotten
    /// password, SSO settings, app version, countries and attachment views need no session, while
    /// the rest sit in a group behind RequireSession and find the caller through context.User() and
    /// context.Session(). Most handlers await the request body or file first and only then take
    /// lock (store.Sync) for the shared data. Addresses and cars get their routes from MapList, and
    /// documents and loyalties get theirs from MapDelete plus their own form handlers; all four
    /// save through Save, which adds or replaces by id and then calls store.Touch.
    /// </summary>
    public static class CentralEndpoints
    {
        public static void Map(WebApplication app, Store store)
        {
            const string root = "/Central/api";

            // Calls made before sign-in carry no session.
            app.MapPost(root + "/Auth/Login", async (HttpRequest request) =>
            {
                var login = await Http.Body<Login>(request) ?? new Login();
                lock (store.Sync)
                {
                    var user = store.FindUser(login.Username);
                    if (user == null || !Auth.PasswordMatches(store, user, login.Password, out _))
                    {
                        return Http.Json(new LoginOutcome { Success = false, Message = "The user name or password is incorrect." });
                    }
                    var session = store.OpenSession(user);
                    return Http.Json(new LoginOutcome { Success = true, Message = "OK", Token = session.AccessToken, User = Auth.LoginUser(store, session) });
                }
            });
            app.MapGet(root + "/Auth/Session/Valid/{uid:guid}", (Guid uid) =>
            {
                lock (store.Sync) return Http.Text(store.SessionByUid(uid) != null ? "true" : "false");
            });
            app.MapMethods(root + "/Auth/Register", new[] { "PATCH" }, async (HttpRequest request) =>
            {
                var register = await Http.Body<Register>(request) ?? new Register();
                lock (store.Sync) return Auth.Register(store, register);
            });
            app.MapGet(root + "/Auth/Password/Forgot", (string emailAddress) =>
            {
                lock (store.Sync)
                {
                    var user = store.FindUser(emailAddress);
                    if (user == null || !string.Equals(user.Profile.Email, emailAddress?.Trim(), StringComparison.OrdinalIgnoreCase))
                    {
                        return Http.Error(400, "No account uses this email address.", "EmailAddress");
                    }
                    Auth.IssueCode(store, user, forReset: true);
                    return Http.Json(new ForgotPassword { Message = $"A one-time PIN was sent to {Http.Mask(user.Profile.Email)}. Sign in with it to choose a new password." });
                }
            });
            app.MapGet(root + "/Auth/Sso/Settings/{isLeisure:bool}/{isMobile:bool}", (bool isLeisure, bool isMobile, string emailAddress) =>
            {
                var domain = (emailAddress ?? "").Split('@').LastOrDefault() ?? "";
                var company = store.Company;
                var known = string.Equals(domain, company.EmailDomain, StringComparison.OrdinalIgnoreCase);
                return Http.Json(known && !isLeisure ? company.Sso : new SsoSettings());
            });
            app.MapGet(root + "/App/Version/Mobile", () => Http.Json(store.Seed.AppVersion));
            app.MapGet(root + "/Master/Country/List", () => Http.Json(store.Seed.Countries));
            app.MapGet(root + "/Attachment/View/File/{guid:guid}", (Guid guid) =>
            {
                StoredAttachment attachment;
                lock (store.Sync) attachment = store.Attachments.FirstOrDefault(a => a.Guid == guid);
                return attachment == null
                    ? Http.Error(404, "No attachment has this id.")
                    : Results.File(attachment.Bytes, attachment.MimeType, attachment.FileName + "." + attachment.FileExt);
            });
            app.MapGet(root + "/Attachment/View/Json/{guid:guid}", (Guid guid) =>
            {
                lock (store.Sync)
                {
                    var attachment = store.Attachments.FirstOrDefault(a => a.Guid == guid);
                    return attachment == null ? Http.Error(404, "No attachment has this id.") : Http.Json(Detail<FileAttachmentDetail>(attachment, true));
                }
            });

            var api = app.MapGroup(root).RequireSession(store);

            #region Auth

            api.MapPut("/Auth/Logout", (HttpContext context) =>
            {
                lock (store.Sync) store.Sessions.Remove(context.Session().Uid);
                return Results.Ok();
            });
            api.MapGet("/Auth/Session/Refresh", (HttpContext context) =>
            {
                lock (store.Sync)
                {
                    var session = context.Session();
                    session.Expires = DateTime.UtcNow.AddHours(8);
                    return Http.Json(new RefreshToken { MobileAppVersion = store.Seed.AppVersion, AccessToken = session.AccessToken, User = Auth.LoginUser(store, session) });
                }
            });
            api.MapGet("/Auth/Password/Rules", () => Http.Json(store.Company.PasswordRules));
            api.MapMethods("/Auth/Password/Update", new[] { "PATCH" }, async (HttpContext context) =>
            {
                var update = await Http.Body<UpdatePassword>(context.Request) ?? new UpdatePassword();
                lock (store.Sync) return Auth.UpdatePassword(store, context.User(), update);
            });

            #endregion

            #region Site messages

            api.MapGet("/SiteMessage/List", (HttpContext context) =>
            {
                lock (store.Sync) return Http.Json(store.Seed.SiteMessages.Where(m => !context.User().ReadSiteMessages.Contains(m.Id)).ToList());
            });
            api.MapPut("/SiteMessage/Update/{id:int}/{markAsRead:bool}", (HttpContext context, int id, bool markAsRead) =>
            {
                lock (store.Sync)
                {
                    if (store.Seed.SiteMessages.All(m => m.Id != id)) return Http.Error(404, "No site message has this id.");
                    if (markAsRead) context.User().ReadSiteMessages.Add(id); else context.User().ReadSiteMessages.Remove(id);
                    return Http.Text("true");
                }
            });

            #endregion

            #region Attachments

            api.MapPost("/Attachment/Add", async (HttpContext context) =>
            {
                var form = await context.Request.ReadFormAsync();
                var file = form.Files.GetFile("file");
                if (file == null) return Http.Error(400, "A file is required.", "file");
                short.TryParse(form["attachmentTypeId"], out var typeId);
                bool.TryParse(form["isOcrRequired"], out var ocr);
                var bytes = await ReadAll(file);
                lock (store.Sync)
                {
                    var attachment = store.AddAttachment(context.User().Id, typeId, file.FileName, file.ContentType, bytes);
                    var detail = Detail<FileAttachmentOcrDetail>(attachment, false);
                    if (ocr) Ocr.Read(store, context.User(), attachment, detail);
                    return Http.Json(detail);
                }
            });

            #endregion

            #region User profile

            api.MapGet("/User/Profile", (HttpContext context) => Http.Json(context.User().Profile));
            api.MapPost("/User/Profile/Save", async (HttpContext context) =>
            {
                var profile = await Http.Body<UserProfile>(context.Request);
                if (profile == null || string.IsNullOrWhiteSpace(profile.Firstname) || string.IsNullOrWhiteSpace(profile.Surname)) return Http.Error(400, "First name and surname are required.", "Firstname");
                lock (store.Sync)
                {
                    var user = context.User();
                    var other = store.FindUser(profile.Email);
                    if (other != null && other != user) return Http.Error(400, "Another account uses this email address.", "Email");
                    // What the user may not change stays as the company set it.
                    profile.UserId = user.Id;
                    profile.ApprovalLimit = user.Profile.ApprovalLimit;
                    profile.PolicyGroupId = user.Profile.PolicyGroupId;
                    profile.PolicyGroupName = user.Profile.PolicyGroupName;
                    profile.IsActive = user.Profile.IsActive;
                    profile.IsVerified = user.Profile.IsVerified;
                    profile.MobileNo = (profile.MobileDialCode ?? "") + (profile.MobileTel ?? "");
                    profile.WorkNo = (profile.WorkDialCode ?? "") + (profile.WorkTel ?? "");
                    user.Profile = profile;
                    store.Touch(user, "Profile");
                    return Http.Text(user.Id);
                }
            });
            api.MapGet("/User/Profile/Additional", (HttpContext context) => Http.Json(context.User().Additional ?? new UserProfileAdditional { UserId = context.User().Id }));
            api.MapPost("/User/Profile/Additional/Save", async (HttpContext context) =>
            {
                var additional = await Http.Body<UserProfileAdditional>(context.Request) ?? new UserProfileAdditional();
                lock (store.Sync)
                {
                    additional.UserId = context.User().Id;
                    context.User().Additional = additional;
                    store.Touch(context.User(), "Profile");
                    return Http.Text(additional.UserId);
                }
            });
            api.MapGet("/User/Profile/Company", (HttpContext context) => Http.Json(new UserCompanyProfile { UserCompany = context.User().Company }));
            api.MapPost("/User/Profile/Company/Save", async (HttpContext context) =>
            {
                var company = await Http.Body<UserProfileCompany>(context.Request) ?? new UserProfileCompany();
                lock (store.Sync)
                {
                    var user = context.User();
                    var unit = store.Company.BusinessUnits.FirstOrDefault(b => b.Id == company.BUnitId);
                    if (unit == null) return Http.Error(400, "Choose a business unit of your company.", "BUnitId");
                    var centre = store.Company.CostCenters.FirstOrDefault(c => c.Id == company.CostCenterId && c.BusinessUnitId == unit.Id);
                    if (company.CostCenterId != null && centre == null) return Http.Error(400, "The cost centre is not part of the business unit.", "CostCenterId");
                    company.UserCompanyId = user.Company.UserCompanyId;
                    company.UserId = user.Id;
                    company.CompanyId = store.Company.Id;
                    company.CompanyName = store.Company.Name;
                    company.BUnitName = unit.Name;
                    company.CostCenterName = centre?.Name;
                    // The app sends delegate 0 when out of office is off: no user has that id.
                    company.DelegateUserId = company.DelegateUserId > 0 ? company.DelegateUserId : null;
                    user.Company = company;
                    store.Touch(user, "Profile");
                    return Http.Text(company.UserCompanyId);
                }
            });
            api.MapGet("/User/Signature", (HttpContext context) => Http.Json(context.User().Signature ?? new UserSignatureDetail()));
            api.MapPost("/User/Signature/Save", async (HttpContext context) =>
            {
                var file = (await context.Request.ReadFormAsync()).Files.GetFile("file");
                if (file == null) return Http.Error(400, "A signature image is required.", "file");
                var bytes = await ReadAll(file);
                lock (store.Sync)
                {
                    var user = context.User();
                    var attachment = store.AddAttachment(user.Id, (short)AttachmentType.Image, file.FileName, file.ContentType, bytes);
                    user.Signature = new UserSignatureDetail { SignatureImageGuid = attachment.Guid, SignatureUserId = user.Id, SignatureUser = user.FullName, CreatedDate = DateTime.Now };
                    return Http.Text(attachment.Id);
                }
            });

            MapList(api, store, "Address", u => u.Addresses, a => a.Id, (a, id) => a.Id = id, a => string.IsNullOrWhiteSpace(a.Address1) && string.IsNullOrWhiteSpace(a.Address2) ? "Address2" : null, (user, address) =>
            {
                var province = store.Seed.Provinces.FirstOrDefault(p => p.Id == address.ProvinceId);
                address.Province = province?.Province ?? address.Province;
                if (address.IsDefault) user.Addresses.ForEach(a => a.IsDefault = false);
            });
            MapList(api, store, "Car", u => u.Cars, c => c.Id, (c, id) => c.Id = id, c => string.IsNullOrWhiteSpace(c.RegistrationNo) ? "RegistrationNo" : null, null);
            MapDelete(api, store, "Document", u => u.Documents, d => d.Id);
            MapDelete(api, store, "Loyalty", u => u.Loyalties, l => l.Id);
            api.MapGet("/User/Document/List", (HttpContext context) => { lock (store.Sync) return Http.Json(context.User().Documents); });
            api.MapGet("/User/Loyalty/List", (HttpContext context) => { lock (store.Sync) return Http.Json(context.User().Loyalties); });
            api.MapPost("/User/Document/Save", async (HttpContext context) =>
            {
                var form = await context.Request.ReadFormAsync();
                var bytes = form.Files.GetFile("file") is { } file ? (file, await ReadAll(file)) : default;
                lock (store.Sync)
                {
                    var user = context.User();
                    var document = new UserDocument
                    {
                        Id = int.TryParse(form["Id"], out var id) ? id : 0,
                        Type = form["Type"],
                        Number = form["Number"],
                        CountryCode = form["CountryCode"],
                        Country = form["Country"],
                        Description = form["Description"],
                        Expiry = DateTime.TryParse(form["Expiry"], out var expiry) ? expiry : null,
                        IsDefault = bool.TryParse(form["IsDefault"], out var isDefault) && isDefault,
                        Attachment = Guid.TryParse(form["Attachment"], out var attachmentGuid) ? attachmentGuid : null,
                        DateAdministered = DateTime.TryParse(form["DateAdministered"], out var administered) ? administered : null,
                        MultiEntryVisa = bool.TryParse(form["MultiEntryVisa"], out var multi) ? multi : null
                    };
                    if (string.IsNullOrWhiteSpace(document.Type) || string.IsNullOrWhiteSpace(document.Number)) return Http.Error(400, "The document type and number are required.", "Number");
                    if (bytes.file != null) document.Attachment = store.AddAttachment(user.Id, AttachmentTypeFor(document.Type), bytes.file.FileName, bytes.file.ContentType, bytes.Item2).Guid;
                    document.Country = store.Seed.Countries.FirstOrDefault(c => c.Code == document.CountryCode)?.Name ?? document.Country;
                    if (document.IsDefault) user.Documents.Where(d => d.Type == document.Type).ToList().ForEach(d => d.IsDefault = false);
                    return Save(store, user, user.Documents, document, d => d.Id, (d, newId) => d.Id = newId, "Documents");
                }
            });
            api.MapPost("/User/Loyalty/Save", async (HttpContext context) =>
            {
                var form = await context.Request.ReadFormAsync();
                var bytes = form.Files.GetFile("file") is { } file ? (file, await ReadAll(file)) : default;
                lock (store.Sync)
                {
                    var user = context.User();
                    var loyalty = new UserLoyalty
                    {
                        Id = int.TryParse(form["Id"], out var id) ? id : 0,
                        Number = form["Number"],
                        Type = form["Type"],
                        VendorId = int.TryParse(form["VendorId"], out var vendorId) ? vendorId : 0,
                        VendorCode = form["VendorCode"],
                        VendorName = form["VendorName"],
                        SectorTypeId = int.TryParse(form["SectorTypeId"], out var sector) ? sector : 0,
                        AttachmentGuid = Guid.TryParse(form["AttachmentGuid"], out var attachmentGuid) ? attachmentGuid : null
                    };
                    var programme = store.Seed.LoyaltyTypes.FirstOrDefault(t => t.VendorId == loyalty.VendorId || t.Type == loyalty.Type);
                    if (programme == null) return Http.Error(400, "Choose a loyalty programme.", "Type");
                    if (string.IsNullOrWhiteSpace(loyalty.Number)) return Http.Error(400, "The membership number is required.", "Number");
                    loyalty.Type = programme.Type;
                    loyalty.VendorId = programme.VendorId;
                    loyalty.VendorCode = programme.VendorCode;
                    loyalty.VendorName = programme.VendorName;
                    loyalty.SectorTypeId = programme.SectorTypeId;
                    loyalty.SectorName = programme.SectorTypeName;
                    if (bytes.file != null) loyalty.AttachmentGuid = store.AddAttachment(user.Id, (short)AttachmentType.Loyalty, bytes.file.FileName, bytes.file.ContentType, bytes.Item2).Guid;
                    return Save(store, user, user.Loyalties, loyalty, l => l.Id, (l, newId) => l.Id = newId, "Loyalties");
                }
            });

            api.MapGet("/User/Card/List/{activeOnly:bool}", (HttpContext context, bool activeOnly) =>
            {
                lock (store.Sync) return Http.Json(context.User().Cards.Where(c => !activeOnly || c.IsActive).Select(MaskCard).ToList());
            });
            api.MapPost("/User/Card/Add", async (HttpContext context) =>
            {
                var card = await Http.Body<CreditCard>(context.Request) ?? new CreditCard();
                var digits = new string((card.Number ?? "").Where(char.IsDigit).ToArray());
                if (digits.Length < 12 || !Luhn(digits)) return Http.Error(400, "The card number is not valid.", "Number");
                var expiry = new DateTime(Math.Max((int)card.ExpiryYear, 1), Math.Clamp((int)card.ExpiryMonth, 1, 12), 1).AddMonths(1);
                if (card.ExpiryMonth < 1 || card.ExpiryMonth > 12 || expiry <= DateTime.Today) return Http.Error(400, "The card has expired.", "ExpiryMonth");
                lock (store.Sync)
                {
                    var user = context.User();
                    card.Id = Guid.NewGuid();
                    card.Number = digits;
                    card.CompanyId = store.Company.Id;
                    card.IsActive = true;
                    card.Type = string.IsNullOrEmpty(card.Type) ? CardType(digits) : card.Type;
                    if (card.IsDefault || user.Cards.Count == 0) { user.Cards.ForEach(c => c.IsDefault = false); card.IsDefault = true; }
                    user.Cards.Add(card);
                    store.Touch(user, "Cards");
                    return Http.Json(MaskCard(card));
                }
            });
            api.MapPut("/User/Card/Status/{cardId:guid}/{status:bool}", (HttpContext context, Guid cardId, bool status) =>
            {
                lock (store.Sync)
                {
                    var card = context.User().Cards.FirstOrDefault(c => c.Id == cardId);
                    if (card == null) return Http.Error(404, "No card has this id.");
                    card.IsActive = status;
                    if (!status) card.IsDefault = false;
                    store.Touch(context.User(), "Cards");
                    return Http.Text(1);
                }
            });

            #endregion

            #region Search

            api.MapGet("/Search/User", (string searchValue) =>
            {
                lock (store.Sync) return Http.Json(store.Users.Where(u => Http.Matches(searchValue, u.FullName, u.Profile.Email, u.Profile.EmployeeNumber)).Select(u => View(u, searchValue)).ToList());
            });
            api.MapPost("/Search/User/ExactOrDetail", async (HttpRequest request) =>
            {
                var view = await Http.Body<UserSearchView>(request) ?? new UserSearchView();
                lock (store.Sync)
                {
                    // Any one given detail that matches exactly finds the user.
                    var found = store.Users.Where(u => Same(view.Email, u.Profile.Email) || Same(view.IdNumber, u.Profile.IdNumber) || Same(view.EmployeeNo, u.Profile.EmployeeNumber)
                        || Same(view.MobileNo, u.Profile.MobileNo) || (Same(view.FirstName, u.Profile.Firstname) && Same(view.Surname, u.Profile.Surname)));
                    return Http.Json(found.Select(u => View(u, view.SearchValue)).ToList());
                }
            });
            api.MapGet("/Search/User/Detail/{userId:int}", (int userId) =>
            {
                lock (store.Sync)
                {
                    var user = store.UserById(userId);
                    return user == null ? Http.Error(404, "No user has this id.") : Http.Text($"{user.FullName},{user.Profile.Email},{user.Profile.MobileNo}");
                }
            });
            api.MapGet("/Search/User/Type/{type:int}", (int type, string searchValue) =>
            {
                lock (store.Sync) return Http.Json(OfType(store, type, searchValue).Select(u => new KeyValueIntStr { Id = u.Id, Value = u.FullName }).ToList());
            });
            api.MapGet("/Search/Company/User/Type/{type:int}", (int type, string searchValue) =>
            {
                lock (store.Sync) return Http.Json(OfType(store, type, searchValue).Select(u => new ValdaDor.Mobile.Services.Models.User.SearchUserCompanyUsersByType { UserId = u.Id, SearchValue = $"{u.FullName},{u.Profile.Email},{u.Profile.MobileNo}" }).ToList());
            });
            api.MapGet("/Search/Company/Type/{type:int}", (int type, string companyName) => Http.Json(Companies(store).Where(c => c.TypeId == type && Http.Matches(companyName, c.Name)).ToList()));
            api.MapGet("/Search/Company", (string companyName) => Http.Json(Companies(store).Where(c => Http.Matches(companyName, c.Name)).ToList()));
            api.MapGet("/Search/Company/Name/{companyId:int}", (int companyId) =>
            {
                var company = Companies(store).FirstOrDefault(c => c.CompanyId == companyId);
                return company == null ? Http.Error(404, "No company has this id.") : Http.Text(company.Name);
            });
            api.MapGet("/Search/BusinessUnit/{companyId:int}", (int companyId, string name) =>
                Http.Json(companyId != store.Company.Id ? new List<KeyValueIntStr>() : store.Company.BusinessUnits.Where(b => Http.Matches(name, b.Name)).Select(b => new KeyValueIntStr { Id = b.Id, Value = b.Name }).ToList()));
            api.MapGet("/Search/BusinessUnit/OperationType/{companyId:int}", (int companyId) =>
                companyId == store.Company.Id || store.Company.BusinessUnits.Any(b => b.Id == companyId) ? Http.Json(store.Company.OperationType) : Http.Json(new CompanyOperationType()));
            api.MapGet("/Search/CostCenter/{companyId:int}/{businessUnitId:int}/{activeType:int}/{rowLimit:int}", (int companyId, int businessUnitId, int activeType, int rowLimit, string name) =>
            {
                var centres = store.Company.CostCenters.Where(c => companyId == store.Company.Id && (businessUnitId <= 0 || c.BusinessUnitId == businessUnitId)
                    && (activeType == (int)ActiveType.All || c.Active == (activeType == (int)ActiveType.Active)) && Http.Matches(name, c.Name, c.Code));
                return Http.Json(centres.Take(rowLimit > 0 ? rowLimit : int.MaxValue).Select(c => new KeyValueIntStr { Id = c.Id, Value = $"{c.Code} - {c.Name}" }).ToList());
            });

            #endregion

            #region Master

            api.MapGet("/Master/Province/List", () => Http.Json(store.Seed.Provinces));
            api.MapGet("/Master/Bank/List", () => Http.Json(store.Seed.Banks));
            api.MapGet("/Master/LoyaltyType/List", () => Http.Json(store.Seed.LoyaltyTypes));
            api.MapGet("/Master/MealType/List", () => Http.Json(store.Seed.MealTypes));
            api.MapGet("/Master/CardType/List", () => Http.Json(store.Seed.CardTypes));
            api.MapGet("/Master/CompanyType/List", () => Http.Json(store.Seed.CompanyTypes));
            api.MapGet("/Master/ExchangeRate/List", (string filter) => Http.Json(store.Seed.Currencies.Where(c => Http.Matches(filter, c.CurrencyCode, c.Description)).ToList()));
            api.MapGet("/Master/ExchangeRate/{from}/{to}", (string from, string to) =>
            {
                var fromRate = store.Rate(from);
                var toRate = store.Rate(to);
                if (fromRate == 0 || toRate == 0) return Http.Error(404, $"No exchange rate is known for {from} to {to}.");
                return Http.Json(new ExchangeRate { ExchangeRateValue = Math.Round(fromRate / toRate, 6) });
            });

            #endregion
        }

        public static TDetail Detail<TDetail>(StoredAttachment attachment, bool withBytes) where TDetail : FileAttachmentDetail, new()
        {
            return new TDetail
            {
                Guid = attachment.Guid,
                Id = attachment.Id,
                FileName = attachment.FileName,
                FileExt = attachment.FileExt,
                MimeType = attachment.MimeType,
                TypeId = attachment.TypeId,
                FileBytes = withBytes ? attachment.Bytes : null
            };
        }

        public static async Task<byte[]> ReadAll(IFormFile file)
        {
            using var memory = new MemoryStream();
            await file.CopyToAsync(memory);
            return memory.ToArray();
        }

        private static void MapList<T>(RouteGroupBuilder api, Store store, string name, Func<SeedUser, List<T>> list, Func<T, int> id, Action<T, int> setId, Func<T, string> missing, Action<SeedUser, T> prepare)
        {
            api.MapGet($"/User/{name}/List", (HttpContext context) => { lock (store.Sync) return Http.Json(list(context.User())); });
            api.MapPost($"/User/{name}/Save", async (HttpContext context) =>
            {
                var item = await Http.Body<T>(context.Request);
                var field = item == null ? name : missing(item);
                if (field != null) return Http.Error(400, $"{field} is required.", field);
                lock (store.Sync)
                {
                    prepare?.Invoke(context.User(), item);
                    return Save(store, context.User(), list(context.User()), item, id, setId, name == "Address" ? "Addresses" : name + "s");
                }
            });
            MapDelete(api, store, name, list, id);
        }

        private static void MapDelete<T>(RouteGroupBuilder api, Store store, string name, Func<SeedUser, List<T>> list, Func<T, int> id)
        {
            api.MapDelete($"/User/{name}/Delete/{{itemId:int}}", (HttpContext context, int itemId) =>
            {
                lock (store.Sync)
                {
                    var removed = list(context.User()).RemoveAll(x => id(x) == itemId);
                    if (removed == 0) return Http.Error(404, $"No {name.ToLowerInvariant()} has this id.");
                    store.Touch(context.User(), name);
                    return Http.Text(itemId);
                }
            });
        }

        /// <summary>Adds the item (id 0 or unknown) or replaces the one with its id; answers the id.</summary>
        private static IResult Save<T>(Store store, SeedUser user, List<T> list, T item, Func<T, int> id, Action<T, int> setId, string serviceName)
        {
            var index = id(item) > 0 ? list.FindIndex(x => id(x) == id(item)) : -1;
            if (index >= 0)
            {
                list[index] = item;
            }
            else
            {
                setId(item, store.NextId());
                list.Add(item);
            }
            store.Touch(user, serviceName);
            return Http.Text(id(item));
        }

        private static short AttachmentTypeFor(string documentType)
        {
            switch ((documentType ?? "").ToUpperInvariant())
            {
                case "P": return (short)AttachmentType.Passport;
                case "D": return (short)AttachmentType.DriversLicense;
                case "V": return (short)AttachmentType.Visa;
                default: return (short)AttachmentType.General;
            }
        }

        private static CreditCard MaskCard(CreditCard card)
        {
            var copy = Newtonsoft.Json.JsonConvert.DeserializeObject<CreditCard>(Newtonsoft.Json.JsonConvert.SerializeObject(card));
            var number = card.Number ?? "";
            copy.Number = number.Length > 4 ? new string('*', number.Length - 4) + number.Substring(number.Length - 4) : number;
            return copy;
        }

        private static bool Luhn(string digits)
        {
            var sum = 0;
            for (var i = 0; i < digits.Length; i++)
            {
                var d = digits[digits.Length - 1 - i] - '0';
                if (i % 2 == 1) { d *= 2; if (d > 9) d -= 9; }
                sum += d;
            }
            return sum % 10 == 0;
        }

        private static string CardType(string digits)
        {
            if (digits.StartsWith("4")) return CreditCardTypes.Visa;
            if (digits.StartsWith("34") || digits.StartsWith("37")) return CreditCardTypes.AmericanExpress;
            if (digits.StartsWith("36") || digits.StartsWith("30")) return CreditCardTypes.DinersClub;
            return CreditCardTypes.MasterCard;
        }

        private static bool Same(string asked, string value) => !string.IsNullOrWhiteSpace(asked) && string.Equals(asked.Trim(), value, StringComparison.OrdinalIgnoreCase);

        private static UserSearchView View(SeedUser user, string searchValue) => new UserSearchView
        {
            Id = user.Id,
            Status = user.Profile.IsActive ? 1 : 0,
            IsActive = user.Profile.IsActive,
            FirstName = user.Profile.Firstname,
            Surname = user.Profile.Surname,
            DateOfBirth = user.Profile.DateOfBirth,
            SaCitizen = user.Profile.IsSaCitizen ?? false,
            IdNumber = user.Profile.IdNumber,
            Email = user.Profile.Email,
            MobileNo = user.Profile.MobileNo,
            EmployeeNo = user.Profile.EmployeeNumber,
            SearchValue = $"{user.FullName} ({user.Profile.Email})"
        };

        private static IEnumerable<SeedUser> OfType(Store store, int type, string searchValue)
        {
            // Employee (32) and External (64) are flags that a search may combine; the other types are single values.
            return store.Users.Where(u => (type == (int)UserTypes.None || u.UserTypes.Contains(type) || u.UserTypes.Any(t => t >= 32 && (t & type) != 0))
                && Http.Matches(searchValue, u.FullName, u.Profile.Email));
        }

        private static IEnumerable<CompanyNameSearch> Companies(Store store)
        {
            yield return new CompanyNameSearch { CompanyId = store.Company.Id, Name = store.Company.Name, IsActive = true, TypeId = (int)CompanyType.Company, TypeName = "Company" };
            foreach (var company in store.Seed.OtherCompanies) yield return company;
        }
    }
}
