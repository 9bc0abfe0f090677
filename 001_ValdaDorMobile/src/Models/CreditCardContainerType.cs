namespace ValdaDor.Mobile.Models
{
    /// <summary>
    /// The card issuers that CreditCardIconConverter draws an icon for.
    /// </summary>
    public enum CreditCardContainerType
    {
        Danamon,
        BCA,
        Visa,
        MasterCard,
        Amex
    }
}
