/*
 * Icon glyph strings for the duo style, in Primary and Secondary pairs; each Secondary value is
 * one UTF-16 surrogate pair, so it is a single character above U+FFFF.
 */
namespace ValdaDor.Mobile.Platform.Services.Fonts;

/// <summary>
/// Font Awesome Duo constants
/// <para>https://fontawesome.com/v6/search?s=duotone</para>
/// </summary>
public static class FontAwesomeDuo
{
    public const string CircleDotPrimary = "\uF192";
    public const string TaxiPrimary = "\uF1BA";
    public const string LocationDotPrimary = "\uF3C5";

    public const string CircleDotSecondary = "\uDBFC\uDD92";
    public const string TaxiSecondary = "\uDBFC\uDDBA";
    public const string LocationDotSecondary = "\uDBFC\uDFC5";
}
