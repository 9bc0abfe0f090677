/*
 * Bindable comment entry with a name, code, type and several value slots: text, checkbox, date,
 * number and an attachment. The type also shows as a numeric TypeId, kept in step with Type
 * through change notification. Which slot is used is not decided here; the class links none of
 * them to Type.
 */
using Prism.Mvvm;
using System;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.Enums.Comments;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Comments
{
    public class Comment : BindableBase
    {
        private string _name = "";
        private string _code = "";
        private string _value = "";
        private CommentType _type;
        private int _codeId;
        private Attachment _attachment;
        private bool _checked;
        /// <summary>
        /// SelectedDate starts at DateTime.MinValue and Attachment at null.
        /// </summary>
        private DateTime _selectedDate;
        private decimal _number;

        /// <summary>
        /// gets or sets the name of the comment.
        /// </summary>
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }


        /// <summary>
        /// The enum goes through a byte cast before widening to int.
        /// </summary>
        public int TypeId => (byte)Type;
        public CommentType Type
        {
            get => _type;
            set
            {
                // SetProperty returns true only when the value changed, and only then is TypeId
                // announced; without this, bindings on TypeId would keep the old number.
                if (SetProperty(ref _type, value))
                {
                    RaisePropertyChanged(nameof(TypeId));
                }
            }
        }

        public string Code
        {
            get => _code;
            set => SetProperty(ref _code, value);
        }

        public int CodeId
        {
            get => _codeId;
            set => SetProperty(ref _codeId, value);
        }

        public string Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        public Attachment Attachment
        {
            get => _attachment;
            set => SetProperty(ref _attachment, value);
        }

        public bool Checked
        {
            get => _checked;
            set => SetProperty(ref _checked, value);
        }

        public DateTime SelectedDate
        {
            get => _selectedDate;
            set => SetProperty(ref _selectedDate, value);
        }

        public decimal Number
        {
            get => _number;
            set => SetProperty(ref _number, value);
        }
    }
}
