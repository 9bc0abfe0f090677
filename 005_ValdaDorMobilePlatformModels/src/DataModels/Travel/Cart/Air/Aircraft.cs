/*
 * Holds an aircraft's type and name as two strings that start empty. Each setter goes through
 * SetProperty, so PropertyChanged is raised only when the new value differs from the stored one.
 */
using Prism.Mvvm;
using System;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Air
{
    public class Aircraft : BindableBase
    {

        #region Private Members

        private string _type = "";
        private string _name = "";

        #endregion

        #region Public Accessors

        public string Type
        {
            get => _type;
            set => SetProperty(ref _type, value);
        }
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        #endregion
    }
}
