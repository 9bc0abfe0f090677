/*
 * Every test signs in as the approver through ServerFixture and works on that account's data.
 * Profile tests read a record, save it back and read it again. List tests add a car, an address, a
 * document and a loyalty, check each one by the id its save returns, then delete them all by id.
 * Card tests add a card and check how the lists and the default choice treat it. Image gives each
 * file upload its own small temporary file.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ValdaDor.Mobile.Services.Models.Payment;
using ValdaDor.Mobile.Services.Models.User;
using ValdaDor.Mobile.Services.ServiceClient.CreditCard;
using ValdaDor.Mobile.Services.ServiceClient.MyProfile;
using ValdaDor.Mobile.Services.ServiceClient.Payment;
using ValdaDor.Shared.ServiceClient.Exceptions;
using Xunit;
using Card = ValdaDor.Mobile.Services.Models.CreditCard.CreditCard;

namespace ValdaDor.Mobile.Tests.Server
{
    /// <summary>The profile family (details, addresses, cars, documents, loyalties, signature) and the cards, on the approver's empty lists.</summary>
    [Collection("Server")]
    public class MyProfileServiceClientTests
    {
        private readonly ServerFixture _server;
        private readonly MyProfileServiceClient _client;

        public MyProfileServiceClientTests(ServerFixture server)
        {
            _server = server;
            _client = new MyProfileServiceClient(server.Configuration);
        }

        /// <summary>
        /// Each call writes a fresh Guid-named file in the temp folder and returns it opened for
        /// reading, to be used as upload content.
        /// </summary>
        private static FileStream Image()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            File.WriteAllBytes(path, new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 });
            return File.OpenRead(path);
        }

        [Fact]
        public async Task DetailsAreSavedAndReadBack()
        {
            var session = await _server.Session(ServerFixture.Approver, ServerFixture.ApproverPassword);

            var profile = await _client.GetUserProfile(session);
            Assert.Equal("Pieter", profile.Firstname);
            // Saving the profile returns the user id, 2 for the approver, which is also the
            // SignatureUserId checked below.
            Assert.Equal(2, await _client.SaveUserProfile(session, profile));
            var additional = await _client.GetUserProfileAdditional(session);
            // The meal is changed before saving, so the read-back proves that the save took
            // effect.
            additional.TravelMeal = "VGML";
            await _client.SaveUserProfileAdditional(session, additional);
            Assert.Equal("VGML", (await _client.GetUserProfileAdditional(session)).TravelMeal);
            var company = (await _client.GetUserCompanyProfile(session)).UserCompany;
            Assert.Equal(11, company.BUnitId);
            // Saving the company profile returns its UserCompanyId unchanged.
            Assert.Equal(company.UserCompanyId, await _client.SaveUserCompanyProfile(session, company));

            await _client.SaveUserSignature(session, Image());
            Assert.Equal(2, (await _client.GetUserSignature(session)).SignatureUserId);

            profile.Surname = "";
            // A profile with an empty surname is refused with ClientException.
            await Assert.ThrowsAsync<ClientException>(() => _client.SaveUserProfile(session, profile));
        }

        [Fact]
        public async Task ListItemsAreAddedAndDeleted()
        {
            var session = await _server.Session(ServerFixture.Approver, ServerFixture.ApproverPassword);

            // Each save returns the new record's id, which is used below both to find the record
            // and to delete it.
            var car = await _client.SaveUserCar(session, new UserCar { Make = "VW", Model = "Polo", RegistrationNo = "CA 123" });
            Assert.Equal("CA 123", (await _client.GetUserCars(session)).Single(c => c.Id == car).RegistrationNo);
            var address = await _client.SaveUserAddress(session, new UserAddress { Address1 = "1 Long Street", City = "Cape Town", ProvinceId = 1 });
            Assert.Contains(await _client.GetUserAddresses(session), a => a.Id == address);
            var document = await _client.SaveUserDocument(session, new UserDocument { Type = "P", Number = "M00112233", CountryCode = "ZA", Expiry = DateTime.Today.AddYears(5) }, Image());
            // The document was saved with a CountryCode only, so the Country name read back is
            // filled in by the server.
            Assert.Equal("South Africa", (await _client.GetUserDocuments(session)).Single(d => d.Id == document).Country);
            var loyalty = await _client.SaveUserLoyalty(session, new UserLoyalty { Number = "PW12345", VendorId = 22 }, Image());
            // Likewise the loyalty Type is derived from VendorId and is not sent in.
            Assert.Equal("Protea Club", (await _client.GetUserLoyalties(session)).Single(l => l.Id == loyalty).Type);

            // Each delete returns the id it removed. The empty car list afterwards depends on the
            // approver having no other cars.
            Assert.Equal(car, await _client.DeleteUserCar(session, car));
            Assert.Equal(address, await _client.DeleteUserAddress(session, address));
            Assert.Equal(document, await _client.DeleteUserDocument(session, document));
            Assert.Equal(loyalty, await _client.DeleteUserLoyalty(session, loyalty));
            Assert.Empty(await _client.GetUserCars(session));

            // Deleting the same car a second time throws ClientException.
            await Assert.ThrowsAsync<ClientException>(() => _client.DeleteUserCar(session, car));
        }

        [Fact]
        public async Task CardsAreAddedAndSwitchedOff()
        {
            var session = await _server.Session(ServerFixture.Approver, ServerFixture.ApproverPassword);
            var cards = new CreditCardServiceClient(_server.Configuration);

            // ExpiryYear is a short set two years ahead of today, so the card is never expired
            // when the test runs.
            var added = await cards.AddNewCard(session, new Card { Number = "5555 5555 5555 4444", ExpiryMonth = 12, ExpiryYear = (short)(DateTime.Today.Year + 2), HolderName = "P van Wyk" });
            // Only the ending of the returned number is checked.
            Assert.EndsWith("4444", added.Number);
            // Switching the card off returns 1. The card then drops out of the list asked for with
            // true but stays in the one asked for with false.
            Assert.Equal(1, await cards.SetCardStatus(session, added.Id, false));
            Assert.DoesNotContain(await cards.GetCardList(session, true), c => c.Id == added.Id);
            Assert.Contains(await cards.GetCardList(session, false), c => c.Id == added.Id);

            // A card with this number and no holder name is refused with ClientException.
            await Assert.ThrowsAsync<ClientException>(() => cards.AddNewCard(session, new Card { Number = "4111111111111112", ExpiryMonth = 1, ExpiryYear = 2030 }));
        }
    
        [Fact]
        public async Task SettlementCardsAreAddedForTheBooking()
        {
            var session = await _server.Session(ServerFixture.Approver, ServerFixture.ApproverPassword);
            var payment = new PaymentServiceClient(_server.Configuration);
            // The local function builds the same card every time and varies only the CVC.
            SecureSettlementCard Card(string cvc) => new SecureSettlementCard { CardNumber = "4012888888881881", ExpiryMonth = 6, ExpiryYear = DateTime.Today.Year + 3, Cvc = cvc, CardHolder = "P van Wyk", BusinessUnitId = 11 };

            var added = await payment.AddSettlementCard(session, Card("123"));
            Assert.EndsWith("1881", added.CardNumber);
            Assert.Contains(await payment.GetSettlementCardList(session, new CardOptions()), c => c.Guid == added.Guid);
            // The newly added card is the one returned as the default.
            Assert.Equal(added.Guid, (await payment.GetDefaultSettlementCard(session, false, false)).Guid);
            // A temporary card gets a Guid of its own, even though its number matches the stored
            // card.
            Assert.NotEqual(added.Guid, (await payment.AddTempSettlementCard(session, Card("456"))).Guid);
            // A two-digit CVC is refused.
            await Assert.ThrowsAsync<ClientException>(() => payment.AddSettlementCard(session, Card("12")));
        }
    }
}
