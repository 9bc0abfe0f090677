/*
 * A message shown to the user, with labels for reading it now or later.
 */
namespace ValdaDor.Mobile.Services.Models.Messages
{
    public class SiteMessage
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string ReadLaterLabel { get; set; }
        public string ReadNowLabel { get; set; }
        public string Message { get; set; }
    }
}
