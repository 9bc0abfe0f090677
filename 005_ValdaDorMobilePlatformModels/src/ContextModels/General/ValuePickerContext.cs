/*
 * Holds the state of a value picker: the full item list, a filtered subset, the chosen items and a
 * search term that starts empty. The constructor nulls the lists and then setupProperties replaces
 * them with empty collections, so all three lists are non-null once construction ends; no
 * validation rules exist and Validate returns true.
 */
using System.Collections.ObjectModel;
using ValdaDor.Mobile.Platform.Abstractions.Picker;
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.General
{
    /// <summary>
    /// Value Picker context.
    /// </summary>
    public class ValuePickerContext : BaseModelContext
    {
        #region Public members

        public ObservableCollection<IPickerValue> FilteredItemList;
        public ObservableCollection<IPickerValue> ItemList;
        public ObservableCollection<IPickerValue> SelectedItemList;
        public string SearchTerm;

        public ValuePickerContext()
        {
            // These nulls last only until setupProperties runs a few lines below.
            FilteredItemList = null;
            ItemList = null;
            SelectedItemList = null;
            SearchTerm = "";

            setupProperties();
        }

        #endregion

        #region Private members

        private void setupProperties()
        {
            // Fresh empty collections are created here, so each context owns its own lists.
            ItemList = new ObservableCollection<IPickerValue>();
            FilteredItemList = new ObservableCollection<IPickerValue>();
            SelectedItemList = new ObservableCollection<IPickerValue>();

            AddValidations();
        }

        #endregion

        #region Public members

        public override void AddValidations()
        {
        }

        public override bool Validate()
        {
            return true;
        }

        #endregion
    }
}
