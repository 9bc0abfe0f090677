/*
 * Turns deep links into queued navigation requests for the app. Web URLs and push notification
 * links are matched case-insensitively against a static table of link paths. Their query values
 * are parsed into the matched entry's payload and required values are checked, and a URL that
 * matches nothing becomes a request to open it as a web page. getNavigationParameters then turns
 * the entry, using its payload or a push notification's own properties, into page or dialog
 * parameters. Each request goes on a concurrent queue and a MessagingCenter message announces it,
 * after which listeners drain the queue with GetNextNavigation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Navigation;
using Prism.Services.Dialogs;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.AppLink;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Navigation;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Services.Models.PushNotifications;
using ValdaDor.Shared.ServiceClient.Extensions;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Services.AppLink
{
	/// <summary>
	/// The pending queue is the only state used per instance; the link definitions are static and
	/// so are shared by every instance.
	/// </summary>
	internal class AppLinkHandler : IAppLinkHandler
	{
		/// <summary>
		/// Query parameter names read from incoming links; IdKey, GuidKey and ItemNumberKey are
		/// also reused as navigation parameter names, as is DocumentIdKey for the address and
		/// document branches.
		/// </summary>
		private const string IdKey = "Id";
		private const string GuidKey = "Guid";
		private const string ItemNumberKey = "ItemNumber";
		private const string DocumentIdKey = "DocumentId";

		/// <summary>
		/// Maps a link path, the part before '?', to its target page and the query values it
		/// accepts. Each AppLinkProperty names a query key, the payload field its value parses
		/// into, and whether the link is rejected when that field stays unset. Several keys share a
		/// target: five document links all open DocumentDetailPage and differ only in the
		/// DocumentTypeOptions added later. Each entry is a single shared object whose Payload is
		/// filled during parsing and reset by the handlers afterwards.
		/// </summary>
		private static readonly Dictionary<string, AppLinkDetails> _appLinks = new Dictionary<string, AppLinkDetails>
		{
			{
				"Notifications/View", new AppLinkDetails
				{
					Type = AppLinkType.ViewNotifications,
					NavigationPath = "NotificationGroupPage",
					Properties = new List<AppLinkProperty>()
					{
						new AppLinkProperty() { Name = IdKey, PayloadPropertyType = AppLinkPayloadPropertyType.PushId, Required = true }
					}
				}
			},
			{
				"MyProfile/Profile", new AppLinkDetails
				{
					Type = AppLinkType.MyProfile,
					NavigationPath = "PersonalDetailsPage"
				}
			},
			{
				"MyProfile/Profile/OutOfOffice", new AppLinkDetails
				{
					Type = AppLinkType.OutOfOffice,
					NavigationPath = "OutOfOfficePage"
				}
			},
			{
				"MyProfile/Company", new AppLinkDetails
				{
					Type = AppLinkType.CompanyProfile,
					NavigationPath = "CompanyProfileDetailsPage"
				}
			},
			{
				"MyProfile/Contact", new AppLinkDetails
				{
					Type = AppLinkType.MyProfileContact,
					NavigationPath = "ContactDetailsPage"
				}
			},
			{
				"MyProfile/Signature", new AppLinkDetails
				{
					Type = AppLinkType.MyProfileSignature,
					NavigationPath = "ViewSignaturePage"
				}
			},
			{
				"MyProfile/Address", new AppLinkDetails
				{
					Type = AppLinkType.MyProfileAddress,
					NavigationPath = "AddressDetailPage",
					Properties = new List<AppLinkProperty>()
					{
						new AppLinkProperty() { Name = IdKey, PayloadPropertyType = AppLinkPayloadPropertyType.DocumentId, Required = true }
					}
				}
			},
			{
				"MyProfile/Cards", new AppLinkDetails
				{
					Type = AppLinkType.MyProfileCards,
					NavigationPath = "CreditCardListPage",
					Properties = new List<AppLinkProperty>()
					{
						new AppLinkProperty() { Name = IdKey, PayloadPropertyType = AppLinkPayloadPropertyType.DocumentId, Required = true }
					}
				}
			},
			{
				"MyProfile/Travel/Preferences", new AppLinkDetails
				{
					Type = AppLinkType.MyProfileTravelPreferences,
					NavigationPath = "TravelPreferencesPage"
				}
			},
			{
				"MyProfile/Loyalties", new AppLinkDetails
				{
					Type = AppLinkType.MyProfileLoyalties,
					NavigationPath = "LoyaltyDetailPage",
					Properties = new List<AppLinkProperty>()
					{
						new AppLinkProperty() { Name = IdKey, PayloadPropertyType = AppLinkPayloadPropertyType.DocumentId, Required = true }
					}
				}
			},
			{
				"MyProfile/Cars", new AppLinkDetails
				{
					Type = AppLinkType.MyProfileCars,
					NavigationPath = "CarDetailPage",
					Properties = new List<AppLinkProperty>()
					{
						new AppLinkProperty() { Name = IdKey, PayloadPropertyType = AppLinkPayloadPropertyType.DocumentId, Required = true }
					}
				}
			},
			{
				"MyProfile/Documents", new AppLinkDetails
				{
					Type = AppLinkType.MyProfileDocuments,
					NavigationPath = "DocumentDetailPage",
					Properties = new List<AppLinkProperty>()
					{
						new AppLinkProperty() { Name = IdKey, PayloadPropertyType = AppLinkPayloadPropertyType.DocumentId, Required = true }
					}
				}
			},
			{
				"MyProfile/Visa", new AppLinkDetails
				{
					Type = AppLinkType.MyProfileVisa,
					NavigationPath = "DocumentDetailPage",
					Properties = new List<AppLinkProperty>()
					{
						new AppLinkProperty() { Name = IdKey, PayloadPropertyType = AppLinkPayloadPropertyType.DocumentId, Required = true }
					}
				}
			},
			{
				"MyProfile/Passport", new AppLinkDetails
				{
					Type = AppLinkType.MyProfilePassport,
					NavigationPath = "DocumentDetailPage",
					Properties = new List<AppLinkProperty>()
					{
						new AppLinkProperty() { Name = IdKey, PayloadPropertyType = AppLinkPayloadPropertyType.DocumentId, Required = true }
					}
				}
			},
			{
				"MyProfile/Licenses", new AppLinkDetails
				{
					Type = AppLinkType.MyProfileLicenses,
					NavigationPath = "DocumentDetailPage",
					Properties = new List<AppLinkProperty>()
					{
						new AppLinkProperty() { Name = IdKey, PayloadPropertyType = AppLinkPayloadPropertyType.DocumentId, Required = true }
					}
				}
			},
			{
				"MyProfile/Vaccinations", new AppLinkDetails
				{
					Type = AppLinkType.MyProfileVaccinations,
					NavigationPath = "DocumentDetailPage",
					Properties = new List<AppLinkProperty>()
					{
						new AppLinkProperty() { Name = IdKey, PayloadPropertyType = AppLinkPayloadPropertyType.DocumentId, Required = true }
					}
				}
			},
			{
				"Approval/View", new AppLinkDetails
				{
					Type = AppLinkType.ApprovalView,
					NavigationPath = "ApprovalWebPage",
					Properties = new List<AppLinkProperty>()
					{
						new AppLinkProperty() { Name = GuidKey, PayloadPropertyType = AppLinkPayloadPropertyType.ApprovalGuid, Required = true }
					}
				}
			},
			{
				"Travel/Itinerary", new AppLinkDetails
				{
					Type = AppLinkType.ValdaDorinerary,
					NavigationPath = "TripItineraryPage",
					Properties = new List<AppLinkProperty>()
					{
						new AppLinkProperty() { Name = GuidKey, PayloadPropertyType = AppLinkPayloadPropertyType.CartGuid, Required = true }
					}
				}
			},
			{
				"Travel/Itinerary/Transfer/Update", new AppLinkDetails
				{
					Type = AppLinkType.ValdaDorineraryTransferUpdate,
					NavigationPath = "TransferProgressPage",
					Properties = new List<AppLinkProperty>()
					{
						new AppLinkProperty() { Name = GuidKey, PayloadPropertyType = AppLinkPayloadPropertyType.CartGuid, Required = true },
						new AppLinkProperty() { Name = ItemNumberKey, PayloadPropertyType = AppLinkPayloadPropertyType.CartItemNumber },
						new AppLinkProperty() { Name = "TransferUpdateId", PayloadPropertyType = AppLinkPayloadPropertyType.TransferUpdateId }
					}
				}
			},
			{
				"Travel/Booking/New", new AppLinkDetails
				{
					Type = AppLinkType.TravelBookingNew,
					NavigationPath = "NewBookingPage"
				}
			},
			{
				"Travel/Booking/Complete", new AppLinkDetails
				{
					Type = AppLinkType.TravelBookingComplete,
					NavigationPath = "BookingSuccessDialog",
					IsDialog = true,
					Properties = new List<AppLinkProperty>()
					{
						new AppLinkProperty() { Name = IdKey, PayloadPropertyType = AppLinkPayloadPropertyType.CartId, Required = true }
					}
				}
			},
			{
				"Expense/Receipts", new AppLinkDetails
				{
					Type = AppLinkType.ExpenseReceipts,
					NavigationPath = "MyReceiptsListPage"
				}
			},
			{
				"Expense/Receipts/Add", new AppLinkDetails
				{
					Type = AppLinkType.ExpenseReceiptsAdd,
					NavigationPath = "MyReceiptsListPage"
				}
			},
			{
				"Expense/Claim/View", new AppLinkDetails
				{
					Type = AppLinkType.ExpenseClaimView,
					NavigationPath = "ClaimDetailOverviewPage/ExpenseClaimPage",
					Properties = new List<AppLinkProperty>()
					{
						new AppLinkProperty() { Name = GuidKey, PayloadPropertyType = AppLinkPayloadPropertyType.CartGuid, Required = true },
						new AppLinkProperty() { Name = DocumentIdKey, PayloadPropertyType = AppLinkPayloadPropertyType.DocumentId, Required = false }
					}
				}
			},
			{
				"Expense/Claim/Item/View", new AppLinkDetails
				{
					Type = AppLinkType.ExpenseClaimItemView,
					NavigationPath = "ClaimDetailOverviewPage/ExpenseClaimPage",
					Properties = new List<AppLinkProperty>()
					{
						new AppLinkProperty() { Name = IdKey, PayloadPropertyType = AppLinkPayloadPropertyType.CartId, Required = true },
						new AppLinkProperty() { Name = ItemNumberKey, PayloadPropertyType = AppLinkPayloadPropertyType.CartItemNumber, Required = true }
					}
				}
			},
			{
				"Expense/Claim/Add", new AppLinkDetails
				{
					Type = AppLinkType.ExpenseClaimAdd,
					NavigationPath = "NewExpenseClaimPage"
				}
			},
			{
				"General/Contact", new AppLinkDetails
				{
					Type = AppLinkType.GeneralContact,
					NavigationPath = "ContactUsPage"
				}
			},
			{
				"General/Feedback", new AppLinkDetails
				{
					Type = AppLinkType.GeneralFeedback,
					NavigationPath = "UserFeedbackPage",
					Properties = new List<AppLinkProperty>()
					{
						new AppLinkProperty() { Name = "Guid", PayloadPropertyType = AppLinkPayloadPropertyType.FeedbackGuid, Required = false }
					}
				}
			},
		};

		/// <summary>
		/// Requests wait here in arrival order until GetNextNavigation takes them; ConcurrentQueue
		/// lets handlers enqueue and a consumer dequeue from different threads without extra
		/// locking.
		/// </summary>
		private System.Collections.Concurrent.ConcurrentQueue<AppLinkNavigation> _pendingNavigations = new System.Collections.Concurrent.ConcurrentQueue<AppLinkNavigation>();

		private List<string> _previousUrls = new List<string>();

		/// <summary>
		/// Builds the request used for a URL that matches no usable table entry: a new WebUrl
		/// entry, not taken from the table, targeting WebPageManager with the full URL string and a
		/// fixed title. It never returns null.
		/// </summary>
		private AppLinkNavigation createGeneralWebNavigation(Uri path)
		{
			var details = new AppLinkDetails();
			details.Type = AppLinkType.WebUrl;
			details.NavigationPath = "WebPageManager";

			var parameters = new NavigationParameters();
			parameters.Add("WebUrl", path.ToString());
			parameters.Add("WebViewTitle", "ValdaDor Website");

			var navigation = new AppLinkNavigation(details, parameters);

			return navigation;
		}

		/// <summary>
		/// Finds the table entry for a link and fills its payload from the query. The path before
		/// '?' and each key are lowercased before comparing, so 'myprofile/CARS?Id=3' matches
		/// 'MyProfile/Cars'. Returns null for an empty path, an unknown path, or a known path whose
		/// required values are missing.
		/// </summary>
		private AppLinkDetails getAppLink(string appLinkPath)
		{
			if (string.IsNullOrEmpty(appLinkPath))
				return null;

			// Uri.PathAndQuery begins with '/', while table keys do not; only one leading
			// character is removed, so '//Expense/Receipts' still matches nothing.
			if (appLinkPath.StartsWith("/"))
				appLinkPath = appLinkPath.Remove(0, 1);

			var linkSplit = appLinkPath.Split('?');
			// Every key is scanned instead of using the dictionary's exact-case lookup, which
			// allows any letter case; with no match FirstOrDefault yields default(KeyValuePair),
			// whose Key and Value are null.
			var link = _appLinks.FirstOrDefault(x => x.Key.ToLower().Equals(linkSplit.First().ToLower()));
			// A default pair means no key matched; the null Key check below catches the same
			// result.
			if (link.Equals(new KeyValuePair<string, AppLinkDetails>()))
				return null;

			if (link.Key == null)
				return null;

			// The full text including the query is passed on, because the property values are read
			// from after the '?'.
			return getAppLinkProperties(appLinkPath, link.Value);
		}

		/// <summary>
		/// Parses each key=value pair after the first '?' into details.Payload, then enforces the
		/// required properties. Values are written on the object passed in, which for table entries
		/// is the shared static instance. Example: 'Approval/View?Guid=' followed by a valid GUID
		/// sets Payload.ApprovalGuid and returns details, while 'Approval/View?Guid=abc' fails
		/// Guid.TryParse, leaves ApprovalGuid unset, and the required check returns null.
		/// </summary>
		private AppLinkDetails getAppLinkProperties(string propertyPath, AppLinkDetails details)
		{
			if (details == null)
				return null;

			// With no '?', IndexOf returns -1, so Substring(0) keeps the whole path and it is
			// split as if it were the query.
			var properties = propertyPath.Substring(propertyPath.IndexOf('?') + 1).Split('&');
			foreach (var property in properties)
			{
				// Name is the first piece and value the last, so 'Id=5' gives 'Id' and '5',
				// 'a=b=c' gives value 'c', and a pair without '=' uses the same text for both.
				var propertySection = property.Split("=");
				var propertyName = propertySection.First();
				var propertyValue = propertySection.Last();

				// Names compare case-sensitively here, unlike the path, so 'id=5' is ignored for a
				// link that declares 'Id'; undeclared names are skipped.
				var prop = details.Properties.FirstOrDefault(x => x.Name == propertyName);
				if (prop == null)
					continue;

				// A value that fails to parse is ignored and leaves the field as it was; a
				// declared type without a case throws, which the calling handler catches and logs.
				switch (prop.PayloadPropertyType)
				{
					case AppLinkPayloadPropertyType.PushId:
						if (int.TryParse(propertyValue, out int pushId))
							details.Payload.PushId = pushId;

						break;
					case AppLinkPayloadPropertyType.CartId:
						if (int.TryParse(propertyValue, out int cartId))
							details.Payload.CartId = cartId;

						break;
					case AppLinkPayloadPropertyType.CartGuid:
						if (Guid.TryParse(propertyValue, out Guid cartGuid))
							details.Payload.CartGuid = cartGuid;

						break;
					case AppLinkPayloadPropertyType.CartItemNumber:
						if (int.TryParse(propertyValue, out int itemNumber))
							details.Payload.CartItemNumber = itemNumber;

						break;
					case AppLinkPayloadPropertyType.DocumentId:
						if (int.TryParse(propertyValue, out int docId))
							details.Payload.DocumentId = docId;

						break;
					case AppLinkPayloadPropertyType.ApprovalGuid:
						if (Guid.TryParse(propertyValue, out Guid approvalGuid))
							details.Payload.ApprovalGuid = approvalGuid;

						break;
					case AppLinkPayloadPropertyType.FeedbackGuid:
						if (Guid.TryParse(propertyValue, out Guid feedbackGuid))
							details.Payload.FeedbackGuid = feedbackGuid;

						break;
					case AppLinkPayloadPropertyType.TransferUpdateId:
						if (int.TryParse(propertyValue, out int transferUpdateId))
							details.Payload.TransferUpdateId = transferUpdateId;

						break;
					default:
						throw new ArgumentOutOfRangeException();
				}
			}

			// result starts true so links without required properties pass. For each required
			// property it becomes whether that payload field is set, and the loop stops at the
			// first unset one. Example: 'Expense/Claim/Item/View?Id=7' sets CartId but not
			// CartItemNumber, so the second check gives false and the link is rejected.
			var result = true;

			if (details.Properties.Any(x => x.Required))
			{
				foreach (var prop in details.Properties)
				{
					if (!prop.Required)
						continue;

					// A property type with no arm keeps the previous result.
					result = prop.PayloadPropertyType switch
					{
						AppLinkPayloadPropertyType.PushId => details.Payload.PushId != null,
						AppLinkPayloadPropertyType.CartId => details.Payload.CartId != null,
						AppLinkPayloadPropertyType.CartGuid => details.Payload.CartGuid != null,
						AppLinkPayloadPropertyType.CartItemNumber => details.Payload.CartItemNumber != null,
						AppLinkPayloadPropertyType.DocumentId => details.Payload.DocumentId != null,
						AppLinkPayloadPropertyType.ApprovalGuid => details.Payload.ApprovalGuid != null,
						AppLinkPayloadPropertyType.FeedbackGuid => details.Payload.FeedbackGuid != null,
						AppLinkPayloadPropertyType.TransferUpdateId => details.Payload.TransferUpdateId != null,

						_ => result
					};

					if (!result)
						break;
				}
			}

			// Returning null makes a rejected link look unmatched, so HandleExternalLink opens
			// such a URL as a web page instead.
			if (!result)
				details = null;

			return details;
		}

		/// <summary>
		/// Converts a matched entry into an AppLinkNavigation carrying the parameters its target
		/// reads. With pushDataPayload null the values come from appLink.Payload, parsed from a URL
		/// or assigned from a PushPayload; otherwise they come from pushDataPayload.Properties and
		/// the parsed payload is ignored. Parameter names differ from query names in places: the
		/// cards branch passes DocumentId as 'CardId' and the address branch as 'DocumentId'.
		/// </summary>
		private AppLinkNavigation getNavigationParameters(AppLinkDetails appLink, PushDataPayload pushDataPayload = null)
		{
			//General - Login/Main Tab
			if (appLink.Type == AppLinkType.Unknown)
			{
				return null;
			}

			//Notifications - PushId: Group / Single Notification Page
			if (appLink.Type == AppLinkType.ViewNotifications)
			{
				var navigationParams = new NavigationParameters();
				// Id is added whether or not a value was found, so the page gets the key even when
				// its value is null.
				navigationParams.Add(IdKey, pushDataPayload == null ? appLink.Payload.PushId : pushDataPayload?.Properties?.PushId);

				var navigation = new AppLinkNavigation(appLink, navigationParams);

				return navigation;
			}

			//Profile - Main - Sections
			if (appLink.Type == AppLinkType.MyProfile)
			{
				var navigation = new AppLinkNavigation(appLink, new NavigationParameters());

				return navigation;
			}

			//Profile - Out Of Office
			if (appLink.Type == AppLinkType.OutOfOffice)
			{
				var navigation = new AppLinkNavigation(appLink, new NavigationParameters());

				return navigation;
			}

			//Profile - Company Profile
			if (appLink.Type == AppLinkType.CompanyProfile)
			{
				var navigation = new AppLinkNavigation(appLink, new NavigationParameters());

				return navigation;
			}

			//Profile - Contact Details
			if (appLink.Type == AppLinkType.MyProfileContact)
			{
				var navigation = new AppLinkNavigation(appLink, new NavigationParameters());

				return navigation;
			}

			//Profile - View Signature
			if (appLink.Type == AppLinkType.MyProfileSignature)
			{
				var navigation = new AppLinkNavigation(appLink, new NavigationParameters());

				return navigation;
			}

			//Profile - Address Details
			if (appLink.Type == AppLinkType.MyProfileAddress)
			{
				var navigationParams = new NavigationParameters();
				navigationParams.Add(DocumentIdKey, pushDataPayload == null ? appLink.Payload.DocumentId : pushDataPayload?.Properties?.DocumentId);

				var navigation = new AppLinkNavigation(appLink, navigationParams);

				return navigation;
			}

			//Profile - Credit Card Details
			if (appLink.Type == AppLinkType.MyProfileCards)
			{
				var navigationParams = new NavigationParameters();
				navigationParams.Add("CardId", pushDataPayload == null ? appLink.Payload.DocumentId : pushDataPayload?.Properties?.DocumentId);

				var navigation = new AppLinkNavigation(appLink, navigationParams);

				return navigation;
			}

			//Profile - Travel Preferences
			if (appLink.Type == AppLinkType.MyProfileTravelPreferences)
			{
				var navigation = new AppLinkNavigation(appLink, new NavigationParameters());

				return navigation;
			}

			//Profile - Loyalty Details
			if (appLink.Type == AppLinkType.MyProfileLoyalties)
			{
				var navigationParams = new NavigationParameters();
				navigationParams.Add(IdKey, pushDataPayload == null ? appLink.Payload.DocumentId : pushDataPayload?.Properties?.DocumentId);

				var navigation = new AppLinkNavigation(appLink, navigationParams);

				return navigation;
			}

			//Profile - Car Details
			if (appLink.Type == AppLinkType.MyProfileCars)
			{
				var navigationParams = new NavigationParameters();
				navigationParams.Add(IdKey, pushDataPayload == null ? appLink.Payload.DocumentId : pushDataPayload?.Properties?.DocumentId);

				var navigation = new AppLinkNavigation(appLink, navigationParams);

				return navigation;
			}

			//Profile - General Documents
			if (appLink.Type == AppLinkType.MyProfileDocuments)
			{
				var navigationParams = new NavigationParameters();
				navigationParams.Add(IdKey, pushDataPayload == null ? appLink.Payload.DocumentId : pushDataPayload?.Properties?.DocumentId);
				// The five document branches share one target page; the DocumentTypeOptions list,
				// general documents here, is what tells their parameters apart.
				navigationParams.Add("DocumentTypeOptions", DocumentTypeOptions.GetGeneralDocumentOptions());

				var navigation = new AppLinkNavigation(appLink, navigationParams);

				return navigation;
			}

			//Profile - Visa
			if (appLink.Type == AppLinkType.MyProfileVisa)
			{
				var navigationParams = new NavigationParameters();
				navigationParams.Add(IdKey, pushDataPayload == null ? appLink.Payload.DocumentId : pushDataPayload?.Properties?.DocumentId);
				navigationParams.Add("DocumentTypeOptions", DocumentTypeOptions.GetVisaOptions());

				var navigation = new AppLinkNavigation(appLink, navigationParams);

				return navigation;
			}

			//Profile - Passport
			if (appLink.Type == AppLinkType.MyProfilePassport)
			{
				var navigationParams = new NavigationParameters();
				navigationParams.Add(IdKey, pushDataPayload == null ? appLink.Payload.DocumentId : pushDataPayload?.Properties?.DocumentId);
				navigationParams.Add("DocumentTypeOptions", DocumentTypeOptions.GetPassportOptions());

				var navigation = new AppLinkNavigation(appLink, navigationParams);

				return navigation;
			}

			//Profile - Licenses
			if (appLink.Type == AppLinkType.MyProfileLicenses)
			{
				var navigationParams = new NavigationParameters();
				navigationParams.Add(IdKey, pushDataPayload == null ? appLink.Payload.DocumentId : pushDataPayload?.Properties?.DocumentId);
				navigationParams.Add("DocumentTypeOptions", DocumentTypeOptions.GetDriversLicenseOptions());

				var navigation = new AppLinkNavigation(appLink, navigationParams);

				return navigation;
			}

			//Profile - Vaccinations
			if (appLink.Type == AppLinkType.MyProfileVaccinations)
			{
				var navigationParams = new NavigationParameters();
				navigationParams.Add(IdKey, pushDataPayload == null ? appLink.Payload.DocumentId : pushDataPayload?.Properties?.DocumentId);
				navigationParams.Add("DocumentTypeOptions", DocumentTypeOptions.GetVaccinationOptions());

				var navigation = new AppLinkNavigation(appLink, navigationParams);

				return navigation;
			}

			//View Approval
			if (appLink.Type == AppLinkType.ApprovalView)
			{
				var navigationParams = new NavigationParameters();
				navigationParams.Add("ApprovalGuid", pushDataPayload == null ? appLink.Payload.ApprovalGuid : pushDataPayload?.Properties?.ApprovalGuid); //Guid

				var navigation = new AppLinkNavigation(appLink, navigationParams);

				return navigation;
			}

			//View Trip Itinerary
			if (appLink.Type == AppLinkType.ValdaDorinerary)
			{
				// Id takes CartId and is always added; the Travel/Itinerary link declares only
				// Guid, so CartId is not parsed from a URL. Guid and ItemNumber are added only
				// when set.
				var navigationParams = new NavigationParameters();

				navigationParams.Add(IdKey, pushDataPayload == null ? appLink.Payload.CartId : pushDataPayload?.Properties?.CartId); //Key

				var navigation = new AppLinkNavigation(appLink, navigationParams);

				var cartGuid = pushDataPayload == null ? appLink.Payload.CartGuid : pushDataPayload?.Properties?.CartGuid; //Guid
				if (cartGuid != null)
					navigation.NavigationParameters.Add(GuidKey, cartGuid);

				var bookingItemNumber = pushDataPayload == null ? appLink.Payload.CartItemNumber : pushDataPayload?.Properties?.CartItemNumber; //Int
				if (bookingItemNumber != null)
					navigation.NavigationParameters.Add(ItemNumberKey, bookingItemNumber);

				return navigation;
			}

			//Travel - Transfer Update
			if (appLink.Type == AppLinkType.ValdaDorineraryTransferUpdate)
			{
				var navigationParams = new NavigationParameters();
				// Same pattern as the itinerary branch plus TransferUpdateId; only Guid is
				// required by the link, so optional values are added only when present.
				navigationParams.Add(IdKey, pushDataPayload == null ? appLink.Payload.CartId : pushDataPayload?.Properties?.CartId); //Key

				var navigation = new AppLinkNavigation(appLink, navigationParams);

				var cartGuid = pushDataPayload == null ? appLink.Payload.CartGuid : pushDataPayload?.Properties?.CartGuid; //Guid
				if (cartGuid != null)
					navigation.NavigationParameters.Add(GuidKey, cartGuid);

				var itemNumber = pushDataPayload == null ? appLink.Payload.CartItemNumber : pushDataPayload?.Properties?.CartItemNumber; //Int
				if (itemNumber != null)
					navigation.NavigationParameters.Add(ItemNumberKey, itemNumber);

				var transferUpdateId = pushDataPayload == null ? appLink.Payload.TransferUpdateId : pushDataPayload?.Properties?.TransferUpdateId; //Int
				if (transferUpdateId != null)
					navigation.NavigationParameters.Add("TransferUpdateId", transferUpdateId);

				return navigation;
			}

			//Travel - Itinerary Document
			if (appLink.Type == AppLinkType.ValdaDorineraryDocumentView)
			{
				var navigationParams = new NavigationParameters();
				navigationParams.Add(IdKey, pushDataPayload == null ? appLink.Payload.CartId : pushDataPayload?.Properties?.CartId); //Key

				var navigation = new AppLinkNavigation(appLink, navigationParams);

				var cartGuid = pushDataPayload == null ? appLink.Payload.CartGuid : pushDataPayload.Properties?.CartGuid; //Guid
				if (cartGuid != null)
					navigation.NavigationParameters.Add(GuidKey, cartGuid);

				var documentId = pushDataPayload == null ? appLink.Payload.DocumentId : pushDataPayload?.Properties?.DocumentId; //Int
				if (documentId != null)
					navigation.NavigationParameters.Add(DocumentIdKey, documentId);

				return navigation;
			}

			//Travel - New Booking
			if (appLink.Type == AppLinkType.TravelBookingNew)
			{
				var navigation = new AppLinkNavigation(appLink, new NavigationParameters());

				return navigation;
			}

			//Travel - Complete Booking
			if (appLink.Type == AppLinkType.TravelBookingComplete)
			{
				// This dialog reads its content from the notification's CustomPayload; when called
				// for a URL or a PushPayload, pushDataPayload is null and BookingResponse is null.
				// Navigation parameters are null and dialog parameters are used instead, matching
				// IsDialog on the entry.
				var dialogParams = new DialogParameters();
				dialogParams.Add("BookingResponse", pushDataPayload?.CustomPayload);

				var navigation = new AppLinkNavigation(appLink, null, dialogParams);

				return navigation;
			}

			//Receipts - Details
			if (appLink.Type == AppLinkType.ExpenseReceipts)
			{
				var navigation = new AppLinkNavigation(appLink, new NavigationParameters());

				return navigation;
			}

			//Receipts - New
			if (appLink.Type == AppLinkType.ExpenseReceiptsAdd)
			{
				var navigation = new AppLinkNavigation(appLink, new NavigationParameters());

				return navigation;
			}

			//Claims - Claim - Details
			if (appLink.Type == AppLinkType.ExpenseClaimView)
			{
				var navigationParams = new NavigationParameters();
				// Claim pages get the cart id under 'CartId' rather than 'Id', and Guid is added
				// even when null; CartId is not a declared query value of this link, so from a URL
				// it is null.
				navigationParams.Add("CartId", pushDataPayload == null ? appLink.Payload.CartId : pushDataPayload?.Properties?.CartId); //Key
				navigationParams.Add(GuidKey, pushDataPayload == null ? appLink.Payload.CartGuid : pushDataPayload?.Properties?.CartGuid); //Guid

				var navigation = new AppLinkNavigation(appLink, navigationParams);

				return navigation;
			}

			//Claims - Claim - Item Details
			if (appLink.Type == AppLinkType.ExpenseClaimItemView)
			{
				var navigationParams = new NavigationParameters();
				navigationParams.Add("CartId", pushDataPayload == null ? appLink.Payload.CartId : pushDataPayload?.Properties?.CartId); //Key
				// Both values are required by the link, so from a URL they reach here set.
				navigationParams.Add(ItemNumberKey, pushDataPayload == null ? appLink.Payload.CartItemNumber : pushDataPayload?.Properties?.CartItemNumber); //Int

				var navigation = new AppLinkNavigation(appLink, navigationParams);

				return navigation;
			}

			//Claims - Claim - New
			if (appLink.Type == AppLinkType.ExpenseClaimAdd)
			{
				var navigation = new AppLinkNavigation(appLink, new NavigationParameters());

				return navigation;
			}

			//General - Contact Us
			if (appLink.Type == AppLinkType.GeneralContact)
			{
				var navigation = new AppLinkNavigation(appLink, new NavigationParameters());

				return navigation;
			}

			//General - Feedback
			if (appLink.Type == AppLinkType.GeneralFeedback)
			{
				var navigationParams = new NavigationParameters();
				// Feedback Guid is optional in the link, so this value can be null.
				navigationParams.Add("FeedbackGuid", pushDataPayload == null ? appLink.Payload.FeedbackGuid : pushDataPayload?.Properties?.FeedbackGuid);

				var navigation = new AppLinkNavigation(appLink, navigationParams);

				return navigation;
			}

			// Types without a branch, including WebUrl and CenterActionButton, end here; every
			// caller drops a null result without queuing.
			return null;
		}

		/// <summary>
		/// Takes the oldest pending request, or returns null when the queue is empty; each request
		/// is handed out once.
		/// </summary>
		public AppLinkNavigation GetNextNavigation()
		{
			AppLinkNavigation navigation;
			if (_pendingNavigations.TryDequeue(out navigation))
				return navigation;

			return null;
		}

		/// <summary>
		/// Appends a request again, waits 200 ms, then sends the waiting message so listeners
		/// retry. Because it appends, requests queued in the meantime come out first, and a
		/// consumer may dequeue it before the message is sent.
		/// </summary>
		public async Task RequeueNavigation(AppLinkNavigation navigation)
		{
			_pendingNavigations.Enqueue(navigation);
			await Task.Delay(200);
			MessagingCenter.Send<IAppLinkHandler>(this, "AppLink_NavigationRequestWaiting");
		}

		/// <summary>
		/// Queues without notifying; callers send AppLink_NavigationRequestWaiting after
		/// enqueueing, so a listener woken by the message finds the item.
		/// </summary>
		public void EnqueueNavigation(AppLinkNavigation navigation)
		{
			_pendingNavigations.Enqueue(navigation);
		}

		/// <summary>
		/// Only PathAndQuery is matched, so scheme and host are ignored: two URLs on different
		/// hosts with path '/MyProfile/Cars?Id=3' behave alike. A matching, complete link is queued
		/// as page navigation, any other URL as a web page, and exceptions are logged, not
		/// rethrown.
		/// </summary>
		public void HandleExternalLink(Uri path)
		{
			AppLinkDetails appLink = null;

			try
			{
				appLink = getAppLink(path.PathAndQuery);
				if (appLink == null)
				{
					if (string.IsNullOrEmpty(path.ToString()))
						return;

					// A URL that names no link, or names one but lacks its required values, is
					// opened as a web page.
					var generalWebNavigation = createGeneralWebNavigation(path);
					if (generalWebNavigation == null)
						return;

					EnqueueNavigation(generalWebNavigation);
					MessagingCenter.Send<IAppLinkHandler>(this, "AppLink_NavigationRequestWaiting");
					return;
				}

				var navigation = getNavigationParameters(appLink);
				// A matched link whose type has no branch in getNavigationParameters is dropped
				// without the web fallback.
				if (string.IsNullOrEmpty(appLink.NavigationPath) || navigation == null)
				{
					return;
				}

				EnqueueNavigation(navigation);
				MessagingCenter.Send<IAppLinkHandler>(this, "AppLink_NavigationRequestWaiting");
			}
			catch (Exception ex)
			{
				// Failures such as the ArgumentOutOfRangeException for an unhandled property type
				// are logged with the URL and swallowed, so the caller gets no signal.
				LoggingManager.Current.SendError(ex, new List<string> { "PlatformService", "AppLinkHandler", "ExternalDeepLink" },
					new Dictionary<string, object>
					{
						{ "NavigationPath", path.ToString() ?? ""}
					});
			}
			finally
			{
				// Runs on every exit path. The matched entry is the shared table object, so its
				// parsed values are replaced with an empty payload; otherwise they would carry
				// into the next lookup of the same link. Values already added to the navigation
				// are boxed numbers and GUIDs and do not change.
				if (appLink != null)
					appLink.Payload = new Platform.Models.DataModels.PushNotifications.PushPayload();
			}
		}

		/// <summary>
		/// The link path comes from notification.AppLink and its query is still parsed and checked
		/// for required values, but navigation values are then read from notification.Properties,
		/// not from the query.
		/// </summary>
		public void HandlePushNotificationLink(PushDataPayload notification)
		{
			AppLinkDetails appLink = null;

			try
			{
				appLink = getAppLink(notification.AppLink);
				if (appLink == null)
				{
					return;
				}

				var navigation = getNavigationParameters(appLink, notification);
				if (string.IsNullOrEmpty(appLink.NavigationPath) || navigation == null)
				{
					return;
				}

				EnqueueNavigation(navigation);
				MessagingCenter.Send<IAppLinkHandler>(this, "AppLink_NavigationRequestWaiting");
			}
			catch (Exception ex)
			{
				// A notification without Properties is logged with push id -1.
				LoggingManager.Current.SendError(ex, new List<string> { "PlatformService", "AppLinkHandler", "HandlePushNotificationLink" },
					new Dictionary<string, object>
					{
						{ "NotificationId", notification.Properties?.PushId ?? -1 },
						{ "NotificationAppLink", notification.AppLink },
					});
			}
			finally
			{
				if (appLink != null)
					appLink.Payload = new Platform.Models.DataModels.PushNotifications.PushPayload();
			}
		}

		/// <summary>
		/// Handles a link path with a PushPayload. The required check runs on the path's own query
		/// first; the payload then replaces the entry's parsed values, so getNavigationParameters
		/// reads the notification's values. A null payload returns before any lookup.
		/// </summary>
		public void HandlePushNotificationLink(string incomingAppLink, Platform.Models.DataModels.PushNotifications.PushPayload notification)
		{
			if (notification == null)
			{
				return;
			}

			AppLinkDetails appLink = null;
			try
			{
				appLink = getAppLink(incomingAppLink);
				if (appLink == null)
				{
					return;
				}

				// This puts the caller's object on the shared entry; the finally block swaps in a
				// new payload rather than clearing this one, so the caller's object keeps its
				// values.
				appLink.Payload = notification;

				var navigation = getNavigationParameters(appLink);
				if (string.IsNullOrEmpty(appLink.NavigationPath) || navigation == null)
				{
					return;
				}

				EnqueueNavigation(navigation);
				MessagingCenter.Send<IAppLinkHandler>(this, "AppLink_NavigationRequestWaiting");
			}
			catch (Exception ex)
			{
				LoggingManager.Current.SendError(ex, new List<string> { "PlatformService", "AppLinkHandler", "HandlePushNotificationLink" },
					new Dictionary<string, object>
					{
						{ "NotificationId", notification?.PushId ?? -1 },
						{ "NotificationAppLink", incomingAppLink },
					});
			}
			finally
			{
				if (appLink != null)
					appLink.Payload = new Platform.Models.DataModels.PushNotifications.PushPayload();
			}
		}

		/// <summary>
		/// Queues a navigation described entirely by the button item, bypassing the link table and
		/// required checks; CenterActionButton has no branch in getNavigationParameters, so the
		/// item's NavigationPath, tab and parameters are used as given.
		/// </summary>
		public void HandleActionButtonNavigation(AppActionButtonItem notification)
		{
			AppLinkDetails appLink = null;
			try
			{
				var navigation = new AppLinkNavigation(new AppLinkDetails
				{
					Type = AppLinkType.CenterActionButton,
					TabToSelect = notification.TabToSelect,
					NavigationPath = notification.NavigationPath,
					IsDialog = false
				}, notification.Parameters);

				EnqueueNavigation(navigation);
				MessagingCenter.Send<IAppLinkHandler>(this, "AppLink_NavigationRequestWaiting");
			}
			catch (Exception ex)
			{
				LoggingManager.Current.SendError(ex, new List<string> { "PlatformService", "AppLinkHandler", "HandleActionButtonNavigation" },
					new Dictionary<string, object>
					{
						{ "ActionButtonType", notification.MenuType },
					});
			}
			finally
			{
				if (appLink != null)
					appLink.Payload = new Platform.Models.DataModels.PushNotifications.PushPayload();
			}
		}
	}
}
