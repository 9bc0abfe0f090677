/*
 * Moves the last-search mark between a group's air ticket options when a radio button is checked,
 * unless an option in the group is the current cart step.
 */
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Air.Options;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Steps.CartStep;
using System.Linq;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Air.TicketSearchOption;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MultiCityTicketOptionGroupTemplate : ContentView
{

	private void SfRadioButton_StateChanged(object sender, Syncfusion.XForms.Buttons.StateChangedEventArgs e)
	{
		if (e.IsChecked == true)
		{
			foreach (var v in (BindingContext as TicketSearchOptionGroup).Select(i => i as AirTicketSearchOption))
			{
				// A null entry gives the enum default instead of throwing; any Current option
				// stops the handler.
				if ((v?.TicketStepStatus).GetValueOrDefault() == CartStepStatusType.Current)
					return;
			}
			(((e.OldValue as View).BindingContext) as AirTicketSearchOption).IsLastSearch = false;
			(((e.NewValue as View).BindingContext) as AirTicketSearchOption).IsLastSearch = true;
		}
	}
}
