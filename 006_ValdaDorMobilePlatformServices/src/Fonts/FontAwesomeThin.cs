/*
 * Holds string constants for thin-style icons. Each one is the text a label shows when it is drawn
 * with the matching icon font. Callers read them directly, and no method or shared state links
 * them. Most values are single code points in the Unicode Private Use Area (U+E000 to U+F8FF), but
 * a few are ordinary characters or literal symbols. Because they are const, each value is copied
 * into every assembly that uses it at compile time, so a change takes effect there only after that
 * assembly is rebuilt.
 */
namespace ValdaDor.Mobile.Platform.Services.Fonts;

/// <summary>
/// Font Awesome Thin constants
/// <para>https://fontawesome.com/v6/search?s=thin</para>
/// </summary>
public static class FontAwesomeThin
{
    /// <summary>
    /// Numbersign and Plus are plain ASCII text, not private-range codes, so they show whatever the
    /// font draws for those ordinary characters.
    /// </summary>
    public const string Numbersign = "#";
    public const string Plus = "+";
    //https://fontawesome.com/search?q=house-chimney-window&o=r&s=thin
    public const string HouseChimneyWindow = "\uE00D";
    public const string CalendarClock = "\uE0D2";
    public const string Files = "\uE178";
    //https://fontawesome.com/search?q=money-bill&o=r&s=thin
    public const string MoneyBills = "\uE1F3";
    //https://fontawesome.com/icons/person-seat-reclined?s=duotone&f=classic
    public const string PersonSeatReclined = "\uE21F";
    public const string PlaneTail = "\uE22C";
    //https://fontawesome.com/search?q=seal-exclamation&o=r&s=thin
    public const string SealExclamation = "\uE242";
    //https://fontawesome.com/search?q=seal-question&o=r&s=thin
    public const string SealQuestion = "\uE243";
    //https://fontawesome.com/search?o=r&s=thin&q=seat-airline
    public const string SeatAirline = "\uE244";
    //https://fontawesome.com/search?q=ticket&o=r&s=thin
    public const string TicketAirline = "\uE29A";
    public const string TicketsAirline = "\uE29B";
    //https://fontawesome.com/search?q=car-mirrors&o=r&s=thin
    public const string CarMirrors = "\uE343";
    //https://fontawesome.com/search?q=clock&o=r&s=thin
    public const string ClockTen = "\uE354";
    public const string ClockTwo = "\uE35A";
    //https://fontawesome.com/search?q=cloud&o=r&s=thin
    public const string CloudCheck = "\uE35C";
    //https://fontawesome.com/search?q=user-doctor-hair&o=r&s=thin
    public const string UserDoctorHair = "\uE458";
    public const string ChartSimple = "\uE473";
    //https://fontawesome.com/search?q=cloud&o=r&s=thin
    public const string CloudExclamation = "\uE491";
    //https://fontawesome.com/search?q=cards&o=r&s=thin
    public const string CardsBlank = "\uE4DF";
    //https://fontawesome.com/search?q=money-bill-transfer&o=r&s=thin
    public const string MoneyBillTransfer = "\uE528";
    //https://fontawesome.com/search?q=person-walking-dashed-line-arrow-right&o=r&s=thin
    public const string PersonWalkingDashedLineArrowRight = "\uE553";
    //https://fontawesome.com/search?q=plane&o=r&s=thin
    public const string PlaneCircleCheck = "\uE555";
    //https://fontawesome.com/search?q=tree&o=r&s=thin
    public const string TreeCity = "\uE587";
    public const string TruckPlane = "\uE58F";
    public const string PlusLarge = "\uE59E";
    public const string ChartMixedUpCircleCurrency = "\uE5D8";
    //https://fontawesome.com/search?q=arrow-progress&o=r&s=thin
    public const string ArrowProgress = "\uE5DF";
    public const string FileDoc = "\uE5ED";
    /// <summary>
    /// From here the codes move into the U+F000 block. Entries run mostly in ascending code-point
    /// order, but some sit out of place (File, Building and Bell below), so search the whole class
    /// before adding a value that may already exist.
    /// </summary>
    public const string MagnifyingGlass = "\uF002";
    public const string User = "\uF007";
    /// <summary>
    /// Check and Xmark use standard code points outside the Private Use Area, so the glyph shown is
    /// whatever the font maps to those characters, not an entry from the icon set's private range.
    /// </summary>
    public const string Check = "\u2713";
    public const string Xmark = "\u00D7";
    public const string House = "\uF015";
    public const string Clock = "\uF017";
    public const string ArrowsRotate = "\uF021";
    public const string Lock = "\uF023";
    public const string Barcode = "\uF02A";
    public const string Camera = "\uF030";
    //https://fontawesome.com/search?q=image&o=r&s=thin
    public const string Image = "\uF03E";
    public const string LocationPin = "\uF041";
    /// <summary>
    /// ChevronRight uses a standard code point outside the private range, unlike ChevronUp,
    /// ChevronDown and ChevronsDown further down, which use private-range codes.
    /// </summary>
    public const string ChevronRight = "\u3009";
    public const string CirclePlus = "\uF055";
    public const string CircleXmark = "\uF057";
    public const string CircleCheck = "\uF058";
    public const string CircleInfo = "\uF05A";
    public const string Ban = "\uF05E";
    /// <summary>
    /// ArrowLeft, ArrowRight and Minus are also standard characters rather than private-range icon
    /// codes, so their look depends on how the applied font draws those characters.
    /// </summary>
    public const string ArrowLeft = "\u2190";
    public const string ArrowRight = "\u2192";
    public const string Minus = "\u2013";
    public const string CircleExclamation = "\uF06A";
    public const string Eye = "\uF06E";
    public const string Plane = "\uF072";
    public const string ChevronUp = "\uF077";
    public const string ChevronDown = "\uF078";
    public const string Comments = "\uF086";
    public const string ArrowRightFromBracket = "\uF08B";
    public const string Phone = "\uF095";
    public const string CreditCard = "\uF09D";
    public const string Bullhorn = "\uF0A1";
    public const string Filter = "\uF0B0";
    public const string Users = "\uF0C0";
    public const string Link = "\uF0C1";
    public const string Paperclip = "\uF0C6";
    //https://fontawesome.com/search?q=floppy-disk&o=r&s=thin
    public const string FloppyDisk = "\uF0C7";
    public const string Bars = "\uF0C9";
    /// <summary>
    /// Envelope and ArrowRightArrowLeft are further standard code points mixed in among the
    /// private-range icons.
    /// </summary>
    public const string Envelope = "\u2709";
    public const string ArrowRightArrowLeft = "\u21C4";
    public const string CloudArrowUp = "\uF0EE";
    /// <summary>
    /// Bell's code is lower than CloudArrowUp's just above, so it breaks the mostly ascending
    /// order. BellOn at the end of the class is a different value.
    /// </summary>
    public const string Bell = "\uF0A2";
    public const string Hospital = "\uF0F8";
    public const string SuitcaseMedical = "\uF0FA";
    public const string FaceSmile = "\uF118";
    public const string FaceMeh = "\uF11A";
    public const string Info = "\uF129";
    public const string Calendar = "\uF133";
    public const string Ticket = "\uF145";
    /// <summary>
    /// File's code is far below its neighbours' and belongs near the start of the U+F000 block. It
    /// is unrelated to Files near the top, which uses a U+E000-range code.
    /// </summary>
    public const string File = "\uF016";
    public const string ArrowRightLong = "\uF178";
    /// <summary>
    /// Building is also out of ascending order; its code falls before Bell's neighbours, not after
    /// ArrowRightLong.
    /// </summary>
    public const string Building = "\uF0F7";
    //https://fontawesome.com/search?q=car&o=r&s=thin
    public const string Car = "\uF1B9";
    /// <summary>
    /// Taxi has the same string as FontAwesomeDuo.TaxiPrimary, and LocationDot below matches
    /// FontAwesomeDuo.LocationDotPrimary. With equal strings, the icon style that appears depends
    /// only on the font the caller applies.
    /// </summary>
    public const string Taxi = "\uF1BA";
    public const string FilePdf = "\uF1C1";
    public const string FileImage = "\uF1C5";
    public const string Newspaper = "\uF1EA";
    public const string Trash = "\uF1F8";
    public const string CartPlus = "\uF217";
    public const string UserPlus = "\uF234";
    //https://fontawesome.com/search?q=hourglass-half&o=r&s=thin
    public const string HourglassHalf = "\uF252";
    public const string Map = "\uF278";
    public const string AddressBook = "\uF2B9";
    //https://fontawesome.com/search?q=id-card&o=r&s=thin
    public const string IdCard = "\uF2C2";
    //https://fontawesome.com/search?q=trash-can&o=r&s=thin
    public const string TrashCan = "\uF014";
    //https://fontawesome.com/search?q=rotate&o=r&s=thin
    public const string Rotate = "\uF2F1";
    public const string Stopwatch = "⏱";
    //https://fontawesome.com/search?q=scrubber&o=r&s=thin
    public const string Scrubber = "\uF2F8";
    //https://fontawesome.com/search?q=rotate-right&o=r&s=thin
    public const string RotateRight = "\uF2F9";
    //https://fontawesome.com/search?q=square-question&o=r&s=thin
    public const string SquareQuestion = "\uF2FD";
    public const string Pencil = "✏";
    public const string LockKeyhole = "\uF30D";
    public const string FileCheck = "\uF316";
    public const string ChevronsDown = "\uF322";
    //https://fontawesome.com/search?q=chevrons-right&o=r&s=thin
    public const string ChevronsRight = "\uF324";
    //https://fontawesome.com/search?q=badge&o=r&s=thin
    public const string Badge = "\uF335";
    public const string BadgeCheck = "\uF336";
    public const string LocationDot = "\uF3C5";
    public const string Mobile = "\uF3CE";
    public const string MoneyBill1 = "\uF3D1";
    public const string PlaneEngines = "✈";
    //https://fontawesome.com/search?q=sliders-up&o=r&s=thin
    public const string SlidersUp = "\uF3F1";
    public const string ClipboardList = "\uF46D";
    public const string IdCardClip = "\uF47F";
    public const string Syringe = "\uF48E";
    public const string CommentPlus = "\uF4B2";
    public const string HandHoldingDollar = "\uF4C0";
    public const string PiggyBank = "\uF4D3";
    public const string Coins = "\uF51E";
    public const string Crown = "\uF521";
    public const string Receipt = "\uF543";
    public const string FaceAngry = "\uF556";
    public const string CheckDouble = "\uF560";
    public const string Fingerprint = "\uF577";
    public const string EarthAfrica = "\uF57C";
    public const string Hotel = "\uF594";
    //https://fontawesome.com/search?q=map-location-dot&o=r&s=thin
    public const string MapLocationDot = "\uF5A0";
    public const string Passport = "\uF5AB";
    public const string PlaneArrival = "\uF5AF";
    public const string PlaneDeparture = "\uF5B0";
    public const string Signature = "\uF5B7";
    public const string SuitcaseRolling = "\uF5C1";
    public const string LocationCrosshairs = "\uF601";
    public const string City = "\uF64F";
    public const string LightbulbOn = "\uF672";
    public const string ClipboardListCheck = "\uF737";
    public const string HospitalUser = "\uF80D";
    public const string MoneyCheckDollarPen = "\uF873";
    public const string BellOn = "\uF8FA";
}
