/*
 * Drives the profile's list pages end to end on the phone host against the shared test server, as
 * xUnit facts in the Server collection. Each fact opens the profile menu, walks into a list, and
 * adds, edits or deletes entries through the same detail pages a user sees. Any confirmation is
 * answered by setting a PageDialogs answer before the press that raises the dialog. After the
 * screen steps, each fact reads the saved state back through a service client with a server
 * session, so a pass needs the screens and the server to agree. The two private helpers at the end
 * find the value beside a caption and attach a camera photo.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using LaunchDarkly.Sdk;
using LaunchDarkly.Sdk.Client;
using PhoneHost;
using Syncfusion.SfAutoComplete.XForms;
using Syncfusion.SfCalendar.XForms;
using ValdaDor.Mobile.Platform.Models.DataModels.Misc;
using ValdaDor.Mobile.Services.ServiceClient.MyProfile;
using ValdaDor.Mobile.Tests.Server;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static ValdaDor.Mobile.Tests.Jobs.JobSteps;
using static ValdaDor.Mobile.Tests.Jobs.ProfileJobTests;

namespace ValdaDor.Mobile.Tests.Jobs
{
    /// <summary>
    /// The profile's lists as thandi keeps them: two entries added (one after a harmless mistake),
    /// one edited and one deleted, each list opened again to show what the server holds.
    /// </summary>
    [Collection("Server")]
    public class ProfileListJobTests
    {
        /// <summary>
        /// Shared by the Server collection; it supplies the configuration for the service clients
        /// and the session used to read back what the screens saved.
        /// </summary>
        private readonly ServerFixture _server;

        public ProfileListJobTests(ServerFixture server) => _server = server;

        [Fact]
        public async Task A_user_keeps_her_addresses_and_cars()
        {
            // Every list below is opened from this menu page and returned to with GoBack, so menu
            // is the anchor page for the whole fact.
            var (activity, menu) = OpenProfileMenu();
            var client = new MyProfileServiceClient(_server.Configuration);
            // One session is taken up front and reused for both server reads at the end of this
            // fact.
            var session = await _server.Session();

            // Addresses: two added, the first edited, the second deleted.
            var list = Open(activity, menu, "Addresses", "AddressListPage");
            // Checks the formatted text as well as the plain text, so a row built from spans
            // matches as well as a plain one; it returns null when nothing matches, so Until can
            // wait for a row to appear or to vanish.
            Label Row(string street) => JobSteps.Views(list).OfType<Label>().FirstOrDefault(l => l.FormattedText?.ToString().Contains(street) == true || l.Text?.Contains(street) == true);
            Assert.True(Until(() => Row("12 Jacaranda Street") != null), "the seeded address is not listed");
            Tap(Row("12 Jacaranda Street"));
            var seeded = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            // The seeded address is opened and saved unchanged first, so an untouched save must
            // still carry its street and type and lead back to the same list page.
            Assert.True(Until(() => Field(seeded, "Street Address").Text == "12 Jacaranda Street" && LabelOf(seeded, "Home") != null), "the seeded address opens without its street or type");
            Press(ButtonOf(seeded, "Save Address"));
            Assert.Same(list, Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1)));
            // Each pass adds one address. The first save leaves City empty on purpose and must be
            // refused before the second save succeeds.
            foreach (var (street, type) in new[] { ("7 Bree Street", "Work"), ("3 Loop Street", "Home") })
            {
                Press(ButtonOf(list, "Add Address"));
                var detail = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
                Assert.Equal("AddressDetailPage", detail?.GetType().Name);
                Type(Field(detail, "Street Address"), street);
                Type(Field(detail, "Suburb"), "Cape Town City Centre");
                Type(Field(detail, "Postal Code"), "8001");
                // Each Pick waits for its picker to open and close again, so the next field is
                // typed only once the form page is back on screen.
                Pick(activity, () => Tap(LabelOf(detail, "Type")), type);
                Pick(activity, () => Tap(LabelOf(detail, "Country")), "South Africa");
                Pick(activity, () => Tap(LabelOf(detail, "Province")), "Western Cape");
                Press(ButtonOf(detail, "Save Address"));
                // Waits for a message that mentions City but is not the bare caption, which is
                // taken as the refusal of the first save.
                Assert.True(Until(() => JobSteps.Views(detail).OfType<Label>().Any(l => l.Text?.Contains("City") == true && l.Text != "City")), "an address without a city is not refused");
                Type(Field(detail, "City"), "Cape Town");
                Press(ButtonOf(detail, "Save Address"));
                Assert.Same(list, Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1)));
                Assert.True(Until(() => Row(street) != null), street + " is not listed");
            }
            Tap(Row("7 Bree Street"));
            var edit = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.True(Until(() => Field(edit, "Street Address").Text == "7 Bree Street"), "the address opens blank");
            Type(Field(edit, "Suburb"), "De Waterkant");
            Press(ButtonOf(edit, "Save Address"));
            Assert.Same(list, Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1)));
            Tap(Row("3 Loop Street"));
            edit = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            // The answer is set before the press because the confirmation dialog is raised during
            // the press; with no answer set, the delete would not go through.
            PageDialogs.NextAlertAnswer = true;
            Press(ButtonOf(edit, "Delete Address"));
            Assert.Same(list, Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1)));
            Assert.True(Until(() => Row("3 Loop Street") == null), "the deleted address is still listed");
            var addresses = await client.GetUserAddresses(session);
            // Address2 is where the server keeps the street. Single proves the edit changed the
            // existing address rather than saving a second copy.
            Assert.Single(addresses, a => a.Address2 == "7 Bree Street" && a.Suburb == "De Waterkant");
            Assert.DoesNotContain(addresses, a => a.Address2 == "3 Loop Street");
            GoBack(activity, menu);

            // Cars: two added, the first edited without a copy made, the second deleted.
            list = Open(activity, menu, "Cars", "CarListPage");
            // Each pass adds one car. The first save has no registration and must leave the detail
            // page on screen.
            foreach (var registration in new[] { "CA 123-456", "CA 654-321" })
            {
                Press(ButtonOf(list, "Add Car"));
                var detail = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
                Assert.Equal("CarDetailPage", detail?.GetType().Name);
                Type(Field(detail, "Make"), "Volkswagen");
                Type(Field(detail, "Model"), "Polo");
                Type(Field(detail, "Colour"), "Blue");
                Press(ButtonOf(detail, "Save"));
                // Checked at once, without waiting, right after the refused save, so any
                // navigation away from the form would fail the fact.
                Assert.Same(detail, Phone.CurrentPage(activity));
                Type(Field(detail, "Registration Number"), registration);
                Press(ButtonOf(detail, "Save"));
                Assert.Same(list, Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1)));
                Assert.True(Until(() => LabelOf(list, registration) != null), registration + " is not listed");
            }
            Tap(LabelOf(list, "CA 123-456"));
            edit = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.True(Until(() => Field(edit, "Make").Text == "Volkswagen"), "the car opens blank");
            Type(Field(edit, "Colour"), "Red");
            Press(ButtonOf(edit, "Save"));
            Assert.Same(list, Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1)));
            Tap(LabelOf(list, "CA 654-321"));
            edit = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            PageDialogs.NextAlertAnswer = true;
            Press(ButtonOf(edit, "Delete"));
            Assert.Same(list, Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1)));
            Assert.True(Until(() => LabelOf(list, "CA 654-321") == null), "the deleted car is still listed");
            var cars = await client.GetUserCars(session);
            // Single proves the colour edit updated the car in place. With a copy made, two cars
            // would share the registration and Assert.Single would throw.
            Assert.Equal("Red", Assert.Single(cars, c => c.RegistrationNo == "CA 123-456").Colour);
            Assert.DoesNotContain(cars, c => c.RegistrationNo == "CA 654-321");
        }

        [Fact]
        public async Task A_user_adds_two_cards_and_deactivates_one()
        {
            var (activity, menu) = OpenProfileMenu();
            var list = Open(activity, menu, "Credit Cards", "CreditCardListPage");
            // Each pass first types a four-digit number, which must be refused, and then the real
            // number, which must save.
            foreach (var (number, holder) in new[] { ("5555555555554444", "Thandi Mokoena"), ("378282246310005", "T M Mokoena") })
            {
                Press(ButtonOf(list, "Add Credit Card"));
                var detail = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
                Assert.Equal("CreditCardDetailPage", detail?.GetType().Name);
                Type(Field(detail, "Card Number"), "1234");
                Type(Field(detail, "Expiry Date (MM/YYYY)"), "08/2030");
                Type(Field(detail, "Card Holder"), holder);
                Type(Field(detail, "Alias"), "Card of " + holder);
                Press(ButtonOf(detail, "Save Credit Card"));
                Assert.True(Until(() => LabelOf(detail, "Enter a Valid Card Number") != null), "a short card number is not refused");
                Type(Field(detail, "Card Number"), number);
                Press(ButtonOf(detail, "Save Credit Card"));
                Assert.Same(list, Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1)));
                Assert.True(Until(() => LabelOf(list, holder) != null), holder + "'s card is not listed");
                // The list shows the number masked, with all but the last four digits replaced by
                // asterisks. For the 16-digit number this is 12 asterisks followed by 4444; for
                // the 15-digit one, 11 asterisks followed by 0005.
                Assert.NotNull(LabelOf(list, new string('*', number.Length - 4) + number.Substring(number.Length - 4)));
                // No card has been deactivated yet, so no row may carry the Deactivated tag.
                Assert.Null(LabelOf(list, "Deactivated"));
            }

            // The second card is opened, shown as saved, and its deactivation cancelled: it stays
            // open and active. Then it is deactivated: it leaves the list of active cards and
            // shows as deactivated among all cards.
            Tap(LabelOf(list, "T M Mokoena"));
            var card = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.True(Until(() => Field(card, "Alias").Text == "Card of T M Mokoena"), "the card opens blank");
            var session = await _server.Session();
            var client = new ValdaDor.Mobile.Services.ServiceClient.CreditCard.CreditCardServiceClient(_server.Configuration);
            // The count of dialogs shown so far, so the wait below sees only the warning raised by
            // this press.
            var warned = PageDialogs.Shown.Count;
            // Cancel is chosen first, so the card must stay open and active on the server; Confirm
            // follows with the same button.
            PageDialogs.NextAlertButton = "Cancel";
            Press(ButtonOf(card, "De-Activate Card"));
            Assert.True(Until(() => PageDialogs.Shown.Count > warned), "no warning before deactivating");
            Assert.Same(card, Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1)));
            // The same query is run again after Confirm, which shows that it returns inactive
            // cards as well and that only the confirmed press changed IsActive.
            Assert.True((await client.GetCardList(session, false)).Single(c => c.HolderName == "T M Mokoena").IsActive, "Cancel changed the card");
            PageDialogs.NextAlertButton = "Confirm";
            Press(ButtonOf(card, "De-Activate Card"));
            Assert.Same(list, Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1)));
            Assert.True(Until(() => LabelOf(list, "T M Mokoena") == null), "the deactivated card is still listed as active");
            Assert.NotNull(LabelOf(list, "Thandi Mokoena"));
            // Ticking the list's one checkbox, on the UI thread, brings deactivated cards back
            // into the list beside the active ones.
            OnUi(() => JobSteps.Views(list).OfType<CheckBox>().Single().IsChecked = true);
            Assert.True(Until(() => LabelOf(list, "T M Mokoena") != null), "the deactivated card is not listed among all cards");
            // Exactly one visible Deactivated tag: the second card's, not the first card's.
            Assert.Single(JobSteps.Views(list).OfType<Label>(), l => l.Text == "Deactivated" && OnScreen(l));
            Assert.False((await client.GetCardList(session, false)).Single(c => c.HolderName == "T M Mokoena").IsActive);
        }

        [Fact]
        public async Task A_user_views_her_passport_and_deletes_a_loyalty_card()
        {
            var (activity, menu) = OpenProfileMenu();

            // The profile search's Visas result opens the visas, not the general documents.
            var search = JobSteps.Views(menu).OfType<SfAutoComplete>().Single();
            // Text and selected item are set in one UI-thread call, picking the Visas entry from
            // the search's own data source as a user's choice would.
            OnUi(() => { search.Text = "Visa"; search.SelectedItem = search.DataSource.Cast<AppSearch>().Single(s => s.Name == "Visas"); });
            var visas = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            // Both the page type and its title are compared, because passports and visas share
            // DocumentListPage and only the title tells them apart.
            Assert.Equal(("DocumentListPage", "My Visas"), (visas?.GetType().Name, visas?.Title));
            GoBack(activity, menu);

            // Passports: the saved passport is listed and opens with its number and country.
            var list = Open(activity, menu, "Passports", "DocumentListPage");
            Assert.Equal("My Passports", list.Title);
            // Open also serves to tap a row in a list, here the passport's number, and expects the
            // detail page.
            var passport = Open(activity, list, "A01234567", "DocumentDetailPage");
            Assert.True(Until(() => Field(passport, "Passport Number").Text == "A01234567"), "the passport opens blank");
            GoBack(activity, list);
            Assert.NotNull(ButtonOf(list, "Add Passport"));
            GoBack(activity, menu);

            // Loyalties: the card shows its programme and number, opens filled in, and is deleted.
            list = Open(activity, menu, "Loyalties", "LoyaltyListPage");
            Assert.True(Until(() => LabelOf(list, "No.: KR778899") != null), "the loyalty card is not listed with its number");

            // With the server down and no programmes at hand, the card opens to the no-content
            // state, not to a form that a save would send without them.
            var shown = PageDialogs.Shown.Count;
            // Turns the server-status flag to offline with a message before the card is opened, so
            // the detail page loads while the server reads as down.
            LdClient.SetJsonFlag("current-server-status", LdValue.Parse("{ \"IsOnline\": false, \"Message\": \"Down for maintenance\" }"));
            try
            {
                var offline = Open(activity, list, "Kestrel Air", "LoyaltyDetailPage");
                // Skip(shown) leaves out dialogs from earlier steps, so only a dialog raised while
                // the flag is offline counts.
                Assert.True(Until(() => PageDialogs.Shown.Skip(shown).Any(d => d.Message == "Down for maintenance")), "the server being down is not shown");
                // A fixed pause before the negative check, because Until can only wait for
                // something to appear, not for it to stay hidden.
                System.Threading.Thread.Sleep(500);
                Assert.False(OnScreen(ButtonOf(offline, "Save")), "the card without its programmes can be saved");
            }
            finally
            {
                // Runs even when an assertion fails, so later steps and facts start with the
                // server reading as online again.
                LdClient.SetJsonFlag("current-server-status", LdValue.Null);
            }
            GoBack(activity, list);

            // Opened a second time now that the flag is cleared, the card must load with its
            // number before it is deleted.
            var loyalty = Open(activity, list, "Kestrel Air", "LoyaltyDetailPage");
            Assert.True(Until(() => Field(loyalty, "Membership/Card Number").Text == "KR778899"), "the loyalty card opens blank");
            PageDialogs.NextAlertAnswer = true;
            Press(ButtonOf(loyalty, "Delete"));
            Assert.Same(list, Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1)));
            Assert.True(Until(() => LabelOf(list, "Kestrel Air") == null), "the deleted loyalty card is still listed");
            var session = await _server.Session();
            Assert.DoesNotContain(await new MyProfileServiceClient(_server.Configuration).GetUserLoyalties(session), l => l.Number == "KR778899");
        }

        [Fact]
        public async Task A_user_adds_a_passport_and_a_loyalty_card_with_a_photo()
        {
            var (activity, menu) = OpenProfileMenu();
            var client = new MyProfileServiceClient(_server.Configuration);

            // A passport: number, country and expiry, and a photo taken from the attachment tile.
            // The new passport has its default row, no visa's row and no delete.
            var list = Open(activity, menu, "Passports", "DocumentListPage");
            Press(ButtonOf(list, "Add Passport"));
            var passport = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            // A new passport shows the default row but neither the visa's multi-entry row nor a
            // visible delete button.
            Assert.True(Until(() => LabelOf(passport, "Is Default") != null), "a passport has no default row");
            Assert.Null(LabelOf(passport, "Is Multi Entry Visa"));
            Assert.False(OnScreen(ButtonOf(passport, "Delete Document")), "a passport not yet saved can be deleted");
            Type(Field(passport, "Passport Number"), "M9876543");
            // The country value sits beside its caption instead of in an entry, so ValueUnder
            // finds the label to tap.
            Pick(activity, () => Tap(ValueUnder(passport, "Country")), "South Africa");
            Tap(ValueUnder(passport, "Expiry Date"));
            Assert.True(Until(() => Phone.CurrentPage(activity) != passport), "no calendar is shown");
            var picker = Phone.CurrentPage(activity);
            // The calendar's date is set directly on the UI thread, five years ahead so the expiry
            // lies in the future; Select then closes the calendar back to the passport.
            OnUi(() => JobSteps.Views(picker).OfType<SfCalendar>().Single().SelectedDate = DateTime.Today.AddYears(5));
            Press(ButtonOf(picker, "Select"));
            Assert.True(Until(() => Phone.CurrentPage(activity) == passport), "the calendar did not close");
            Press(ButtonOf(passport, "Save Document"));
            // With no attachment the save must show this message and keep the passport page on
            // screen.
            Assert.True(Until(() => LabelOf(passport, "At least 1 attachment is required") != null), "a passport without a photo is saved or refused without a message");
            Assert.Same(passport, Phone.CurrentPage(activity));
            TakePhoto(passport);
            Press(ButtonOf(passport, "Save Document"));
            Assert.Same(list, Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1)));
            Assert.True(Until(() => LabelOf(list, "M9876543") != null), "the added passport is not listed");

            // Opened again, it shows its status on a banner and can be deleted.
            passport = Open(activity, list, "M9876543", "DocumentDetailPage");
            Assert.True(Until(() => LabelOf(passport, "Valid") != null), "the saved passport shows no status");
            // The status banner is the label's parent view, and its background colour is compared.
            Assert.Equal(Color.FromHex("#00A88F"), ((View)LabelOf(passport, "Valid").Parent).BackgroundColor);
            Assert.True(OnScreen(ButtonOf(passport, "Delete Document")), "the saved passport cannot be deleted");
            Assert.Null(LabelOf(passport, "Is Multi Entry Visa"));
            GoBack(activity, list);
            var session = await _server.Session();
            // The server copy of the new passport must carry the photo taken above.
            Assert.NotNull((await client.GetUserDocuments(session)).Single(d => d.Number == "M9876543").Attachment);
            GoBack(activity, menu);

            // A loyalty card added with its photo, then opened again and its number changed.
            list = Open(activity, menu, "Loyalties", "LoyaltyListPage");
            Press(ButtonOf(list, "Add Loyalty Card"));
            var loyalty = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            // Loyalty Type is a field that opens a picker; the row is chosen by text that starts
            // with Fynbos.
            Pick(activity, () => Tap(Field(loyalty, "Loyalty Type")), "Fynbos");
            Type(Field(loyalty, "Membership/Card Number"), "FH1001");
            TakePhoto(loyalty);
            Press(ButtonOf(loyalty, "Save"));
            Assert.Same(list, Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1)));
            loyalty = Open(activity, list, "No.: FH1001", "LoyaltyDetailPage");
            Assert.True(Until(() => Field(loyalty, "Membership/Card Number").Text == "FH1001"), "the loyalty card opens blank");
            Type(Field(loyalty, "Membership/Card Number"), "FH2002");
            Press(ButtonOf(loyalty, "Save"));
            Assert.Same(list, Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1)));
            // The card is found by vendor code, since its number was just changed from FH1001 to
            // FH2002.
            var card = (await client.GetUserLoyalties(session)).Single(l => l.VendorCode == "FH");
            Assert.Equal("FH2002", card.Number);
            Assert.NotNull(card.AttachmentGuid);
        }

        // The value a user taps under a field's caption.
        private static Label ValueUnder(Page page, string caption) => OnUi(() =>
        {
            // Finds the first label reading the caption, then steps to its next sibling in the
            // same layout, which holds the value. The cast throws if that sibling is not a label,
            // and the index runs past the end if the caption is last in its row.
            var label = JobSteps.Views(page).OfType<Label>().First(l => l.Text == caption);
            var row = ((Layout<View>)label.Parent).Children;
            return (Label)row[row.IndexOf(label) + 1];
        });

        // The attachment tile opens the menu, whose camera takes the photo.
        private static void TakePhoto(Page page)
        {
            // JobSteps.TakePhoto queues a photo and presets the action sheet's answer before the
            // tile is tapped, so the camera choice is made without a user.
            JobSteps.TakePhoto(() => Tap(LabelOf(page, "Tap to Update or View")));
            // A label whose text starts with this prefix is taken as the sign that the photo is
            // attached to the page.
            Assert.True(Until(() => JobSteps.Views(page).OfType<Label>().Any(l => l.Text?.StartsWith("Valdador") == true)), "the photo is not attached");
        }
    }
}
