/*
 * Models a fare by id, basis code, fare number and FareType, together with the Class it applies
 * to. The nesting runs Fare to Class, and Class holds a Cabin and a Bag. Setters notify via
 * SetProperty only on change.
 */
using Prism.Mvvm;
using System;
using ValdaDor.Mobile.Platform.Models.Enums.Flight;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Air
{
    public class Fare : BindableBase
    {

        #region Private Members

        private int _id = -1;
        private string _basisCode = "";
        private string _fareNumber = "";
        /// <summary>
        /// A fare built without a type reports FareType.Unknown.
        /// </summary>
        private FareType _type = FareType.Unknown;
        private Class _class = new Class();

        #endregion

        #region Public Accessors

        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }
        public string BasisCode
        {
            get => _basisCode;
            set => SetProperty(ref _basisCode, value);
        }
        public string FareNumber
        {
            get => _fareNumber;
            set => SetProperty(ref _fareNumber, value);
        }
        public FareType Type
        {
            get => _type;
            set => SetProperty(ref _type, value);
        }
        public Class Class
        {
            get => _class;
            set => SetProperty(ref _class, value);
        }

        #endregion
    }
}
