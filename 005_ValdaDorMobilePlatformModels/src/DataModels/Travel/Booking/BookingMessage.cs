/*
 * Holds a booking message as a subject line plus a list of message lines. Both are bindable
 * properties that start empty.
 */
using System.Collections.Generic;
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Booking
{
    public class BookingMessage : BindableBase
    {
        private string _subject = "";
        private List<string> _messages = new List<string>();
        public string Subject
        {
            get => _subject;
            set => SetProperty(ref _subject, value);
        }

        /// <summary>
        /// Messages is a plain List, so adding lines to it raises no notification. Only assigning a
        /// new list through the setter tells bindings that the property changed.
        /// </summary>
        public List<string> Messages
        {
            get => _messages;
            set => SetProperty(ref _messages, value);
        }

    }
}
