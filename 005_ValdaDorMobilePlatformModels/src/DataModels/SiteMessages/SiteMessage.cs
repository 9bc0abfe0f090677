using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.SiteMessages
{
    /// <summary>
    /// Summary description for Message
    /// </summary>
    public class SiteMessage : BindableBase
    {
        #region Public Methods.

        #region Public Instance Constructors.

        /// <summary>
        /// Constructor
        /// </summary>
        public SiteMessage()
        {

        }

        #endregion

        #endregion

        #region Public Properties.

        /// <summary>
        /// Stays -1 until an id is assigned, so a check for an unset message compares with -1, not
        /// 0.
        /// </summary>
        private int _id = -1;
        /// <summary>
        /// Gets the message id. Unique id for the message
        /// </summary>
        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        /// <summary>
        /// All text fields start as empty strings, never null, until assigned.
        /// </summary>
        private string _title = "";
        /// <summary>
        /// Gets the message tiltle
        /// </summary>
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        private string _readLaterLabel = "";
        /// <summary>
        /// gets the string read later lable
        /// </summary>
        public string ReadLaterLabel
        {
            get => _readLaterLabel;
            set => SetProperty(ref _readLaterLabel, value);
        }

        private string _readNowLabel = "";
        /// <summary>
        /// gets the string read now lable
        /// </summary>
        public string ReadNowLabel
        {
            get => _readNowLabel;
            set => SetProperty(ref _readNowLabel, value);
        }

        private string _messageContent = "";
        /// <summary>
        /// Gets the message html body
        /// </summary>
        public string MessageContent
        {
            get => _messageContent;
            set => SetProperty(ref _messageContent, value);
        }

        #endregion
    }
}
