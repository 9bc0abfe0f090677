/*
 * Represents one hotel stay: ids, name, description, a Schedule and the booked Rooms. Setters
 * notify via SetProperty only when the value changes.
 */
using Prism.Mvvm;
using System.Collections.ObjectModel;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Hotel
{
    public class Hotel : BindableBase
    {

        #region Private Members

        private int _id = -1;
        /// <summary>
        /// Id and PropertyMappingId both start at -1 and are kept as separate numbers; neither is
        /// set from the other.
        /// </summary>
        private int _propertyMappingId = -1;
        private string _name = "";
        private string _description = "";
        private Schedule _schedule = new Schedule();
        /// <summary>
        /// Assigning a new collection raises PropertyChanged for Rooms, while adding or removing
        /// rooms raises CollectionChanged on the collection instead, so a listener needs both to
        /// follow every change.
        /// </summary>
        private ObservableCollection<Room> _rooms = new ObservableCollection<Room>();
        
        #endregion

        #region Public Accessors

        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }
        public int PropertyMappingId
        {
            get => _propertyMappingId;
            set => SetProperty(ref _propertyMappingId, value);
        }
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }
        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }
        public Schedule Schedule
        {
            get => _schedule;
            set => SetProperty(ref _schedule, value);
        }
        public ObservableCollection<Room> Rooms
        {
            get => _rooms;
            set => SetProperty(ref _rooms, value);
        }

        #endregion
    }
}
