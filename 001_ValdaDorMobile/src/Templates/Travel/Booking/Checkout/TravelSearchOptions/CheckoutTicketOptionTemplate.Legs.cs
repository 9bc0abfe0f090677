/*
 * Fills a checkout ticket card from two flight legs held in bindable properties. Setting
 * InboundLeg writes its carrier, flight number, origin, date and logo into one group of named
 * elements from the XAML layout. OutboundLeg fills a separate Main-prefixed group with stops,
 * date, start time and total duration. A non-null leg fills its group, and going from a leg to
 * null clears that group's texts. InitializeComponent in the constructor creates those elements,
 * so it must run before either property is set.
 */
using System;
using SkiaSharp;
using Syncfusion.XForms.Border;

using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air;

using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Checkout.TravelSearchOptions
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CheckoutTicketOptionTemplate : SfBorder
	{
		public static readonly BindableProperty InboundLegProperty =
		BindableProperty.Create(nameof(InboundLeg), typeof(Leg), typeof(CheckoutTicketOptionTemplate), default(Leg), BindingMode.TwoWay,
			propertyChanged: (bindableObject, oldValue, newValue) =>
			{
				var control = (CheckoutTicketOptionTemplate)bindableObject;
				if (control != null)
				{
					if (newValue is Leg leg)
					{

						// When ShowConnectingLegLine is false, the name, number, origin and date
						// texts are emptied and the vendor rows hidden. When it is true, each
						// missing value falls back to the fixed text after ??.
						control.VendorNameLabel.Text = leg.ShowConnectingLegLine ? leg?.Carrier?.Name ?? "CarrierName" : string.Empty;
						control.VendorNameLabel.IsVisible = leg?.ShowConnectingLegLine ?? true;
						control.JourneyNumberLabel.Text = leg.ShowConnectingLegLine ? leg?.FlightNumber ?? "11" : string.Empty;
						control.JourneyNumberLabel.IsVisible = leg?.ShowConnectingLegLine ?? true;
						control.InboundOriginLabel.Text = leg.ShowConnectingLegLine ? leg?.StartLocation?.Name ?? "SFO" : string.Empty;


						// The date is converted to local time and shown as day and full month
						// name, for example "7 March".
						control.JourneyDateLabel.Text = leg.ShowConnectingLegLine ? leg?.Schedule?.StartDate?.ToLocalTime().Date.ToString("d MMMM") ?? DateTime.Now.Date.ToString() : string.Empty;
						control.BottomBorderLine.IsVisible = leg.ShowConnectingLegLine ? true : false;


						// An empty or missing carrier logo falls back to ApiAWSServer's default
						// logo at 78 by 78. The chosen string must be an absolute URI, or new Uri
						// throws.
						var imgURL = String.IsNullOrEmpty(leg?.Carrier?.Logo) ? ApiAWSServer.GetD2FLogoDefault(78, 78) : leg?.Carrier.Logo;
						control.VendorImageImage.Source = ImageSource.FromUri(new Uri(imgURL));
					}
					else if (oldValue is Leg legOldValue)
					{
						// Only the texts and the bottom border are reset; the vendor image and
						// label visibility keep their last values.
						control.VendorNameLabel.Text = string.Empty;
						control.JourneyNumberLabel.Text = string.Empty;
						control.InboundOriginLabel.Text = string.Empty;
						control.JourneyDateLabel.Text = string.Empty;
						control.BottomBorderLine.IsVisible = false;
					}
				}
			}
		);

		public Leg InboundLeg
		{
			get => (Leg)GetValue(InboundLegProperty);
			set => SetValue(InboundLegProperty, value);
		}


		public static readonly BindableProperty OutboundLegProperty =
			BindableProperty.Create(nameof(OutboundLeg), typeof(Leg), typeof(CheckoutTicketOptionTemplate), default(Leg), BindingMode.TwoWay,
				propertyChanged: (bindableObject, oldValue, newValue) =>
				{
					var control = (CheckoutTicketOptionTemplate)bindableObject;
					if (control != null)
					{
						if (newValue is Leg leg)
						{

							control.MainVendorNameLabel.Text = leg?.Carrier?.Name ?? "CarrierName";
							control.MainJourneyNumberLabel.Text = leg?.FlightNumber ?? "1002";
							// Zero prints "No Stops"; any other count prints the number, so 2
							// gives "2 Stops".
							control.MainNumberOfStops.Text = leg.NumberOfStops == 0 ? "No Stops" : $"{leg.NumberOfStops} Stops";
							control.MainJourneyLocationLabel.Text = leg?.StartLocation?.Name ?? "San Francisco (SFO) â†’ Long Beach (LGB) " ;
							control.MainJourneyDateLabel.Text = leg?.Schedule?.StartDate?.ToLocalTime().Date.ToString("dddd, d MMMM") ?? DateTime.Now.Date.ToString("dddd, d MMMM");
							// Formats the start time as h:mm on a 12-hour clock with no AM/PM
							// marker, so 14:05 shows "2:05".
							control.MainJourneyTimeRangeLabel.Text = leg?.Schedule?.StartDate?.ToString("h:mm") ?? "12:50";



							TimeSpan timeSpan = (TimeSpan)leg?.TotalDuration;
							// TotalHours folds whole days into the hour count and the int cast
							// drops the fraction, so 1 day 2 hours 30 minutes gives "26h 30m".
							var duration = $"{(int)timeSpan.TotalHours}h {timeSpan.Minutes}m";
							control.MainFlightTotalDurationLable.Text = duration;
						}
						else if (oldValue is Leg legOldValue)
						{
							control.MainVendorNameLabel.Text = string.Empty;
							control.MainJourneyNumberLabel.Text = string.Empty;
							control.MainNumberOfStops.Text = string.Empty;
							control.MainJourneyLocationLabel.Text = string.Empty;
							control.MainJourneyDateLabel.Text = string.Empty;
							control.MainJourneyTimeRangeLabel.Text = string.Empty;
						}
					}
				}
			);

		public Leg OutboundLeg
		{
			get => (Leg)GetValue(OutboundLegProperty);
			set => SetValue(OutboundLegProperty, value);
		}

		public CheckoutTicketOptionTemplate() => InitializeComponent();
	}
}
