/*
 * Holds a traveller's id and name as a bindable pair, with -1 and an empty name meaning not yet
 * set.
 */
namespace ValdaDor.Mobile.Platform.Models.DataModels.Approvals
{
    public class Traveller : Prism.Mvvm.BindableBase
    {
        #region Fields
        private int _id = -1;
        private string _name = "";
        #endregion

        public int Id
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }
    }
}
