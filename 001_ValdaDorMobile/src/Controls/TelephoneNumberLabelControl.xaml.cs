/*
 * Shows a bound telephone number as the label's text and, when tapped, opens the device phone
 * dialer with it. Each TelephoneNumber change is copied into Text by the change callback.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Controls
{
	public partial class TelephoneNumberLabel : Label
	{
		public TelephoneNumberLabel ()
		{
			InitializeComponent ();
		}

        public static readonly BindableProperty TelephoneNumberProperty = BindableProperty.Create(nameof(TelephoneNumber), typeof(string), typeof(TelephoneNumberLabel), default(string), propertyChanged: OnTelephoneNumberChanged);

        public string TelephoneNumber
        {
            get { return (string)GetValue(TelephoneNumberProperty); }
            set { SetValue(TelephoneNumberProperty, value); }
        }

        private static void OnTelephoneNumberChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var label = (TelephoneNumberLabel)bindable;
            var text = (string)newValue;
            // Text is overwritten on each change, so a null number clears it.
            label.Text = text;
        }

        public void Handle_Tapped(object sender, EventArgs args)
        {
            // Blank or whitespace-only numbers skip dialing.
            if (!string.IsNullOrWhiteSpace(TelephoneNumber))
            {
                try
                {
                    // Any dialer exception is swallowed.
                    PhoneDialer.Open(TelephoneNumber);
                }
                catch
                {
                }
            }
        }
    }
}
