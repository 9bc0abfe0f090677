using System;
using System.Linq;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Models.DataModels.CreditCard
{
    /// <summary>
    /// A stored payment card. Each new instance gets a fresh Id, and the numeric ids start at -1.
    /// </summary>
    public class CreditCard
    {
        public Guid Id { get; set; } = Guid.NewGuid();

        /// <summary>
        /// gets or sets the Id of the company.
        /// </summary>
        public int CompanyId { get; set; } = -1;

        /// <summary>
        /// gets or sets the type.
        /// </summary>
        public string Type { get; set; } = "";

        /// <summary>
        /// gets or sets the number.
        /// </summary>
        public string Number { get; set; } = "";

        /// <summary>
        /// gets or sets the expiry month.
        /// </summary>
        public byte ExpiryMonth { get; set; } = 1;

        /// <summary>
        /// gets or sets the expiry year.
        /// </summary>
        public short ExpiryYear { get; set; } = (short)DateTime.Now.Year;

        /// <summary>
        /// gets or sets the name of the holder.
        /// </summary>
        public string HolderName { get; set; } = "";

        public string Alias { get; set; } = "";

        public bool IsActive { get; set; } = false;

        public bool IsExpired { get; set; } = false;

        public bool IsDefault { get; set; } = false;

        public int GroupId { get; set; } = -1;
        public string PostingAccount { get; set; } = "";

        /// <summary>
        /// Color.Default is the Xamarin.Forms value for no colour set.
        /// </summary>
        public Color StatusColour { get; set; } = Color.Default;
        public string Status { get; set; } = "";
        public int PaymentCardTypeId { get; set; } = -1;

        /// <summary>
        /// Splits Number into groups of pos characters joined by hyphens. For example,
        /// "1234567890123456" gives "1234-5678-9012-3456". A short last group is kept, so "12345"
        /// gives "1234-5". An empty Number gives "". A pos of 0 throws DivideByZeroException from i
        /// / pos.
        /// </summary>
        public string GetHyphenatedCardNumber(int pos = 4)
        {
            return string.Join("-", Number.Select((c, i) => new { c, i })
                                .GroupBy(x => x.i / pos)
                                .Select(g => string.Join("", g.Select(x => x.c))));
        }


    }
}
