/*
 * Checks that LocalizationKey values resolve to resource text through Localize. It covers plain
 * keys, keys whose resource names differ only in case, keys declared after the first members, and
 * a sweep over every value that fails on empty text or the not-found text.
 */
using System;
using System.Linq;
using ValdaDor.Mobile.Platform.Services.Localization;
using Xunit;

namespace ValdaDor.Mobile.Tests.Services
{
    public class LocalizationKeyTests
    {
        /// <summary>
        /// The text these checks treat as a failed lookup.
        /// </summary>
        private const string NotFound = "Localization not Found";

        [Fact]
        public void A_key_resolves_to_its_resource_text()
        {
            Assert.Equal("Cancel", LocalizationKey.Cancel.Localize());
            Assert.Equal("You do not have offline access.\nPlease connect to the internet and login again.",
                LocalizationKey.LoginOfflineModeFailure.Localize());
        }

        [Fact]
        public void Keys_that_differ_from_their_resource_name_only_in_case_resolve()
        {
            // These keys match their resource names only when case is ignored.
            Assert.Equal("FaceID Login", LocalizationKey.BiometricFaceIdTitle.Localize());
            Assert.Equal("Press below to log in securely with FaceID", LocalizationKey.BiometricFaceIdMessage.Localize());
        }

        [Fact]
        public void Keys_added_after_the_first_members_resolve_to_the_designer_texts()
        {
            Assert.Equal("Ok", LocalizationKey.System_Ok.Localize());
            Assert.Equal("Warning", LocalizationKey.System_Warning.Localize());
            Assert.Equal("Receipts deleted", LocalizationKey.ReceiptsDeleted.Localize());
        }

        [Fact]
        public void Every_key_has_a_value()
        {
            // Enum.GetValues walks every declared key, so a key added without resource text fails
            // here.
            var missing = Enum.GetValues(typeof(LocalizationKey)).Cast<LocalizationKey>()
                .Where(key => string.IsNullOrEmpty(key.Localize()) || key.Localize() == NotFound)
                .ToList();

            Assert.Empty(missing);
        }
    }
}
