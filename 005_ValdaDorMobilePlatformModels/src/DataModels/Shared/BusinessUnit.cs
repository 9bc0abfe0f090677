/*
 * Holds a business unit as a bindable picker entry. Every setter goes through Prism's SetProperty,
 * which stores the value and raises PropertyChanged only when it differs from the current one, so
 * bound views refresh only on real changes.
 */
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Abstractions.Picker;
using ValdaDor.Mobile.Services.Models.Company;
using System;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Shared
{
    /// <summary>
    /// Simple business unit model to track the operational context
    /// </summary>
    public class BusinessUnit : BindableBase, IGroupedPickerValue
    {
        
        private string _name = "";
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        /// <summary>
        /// Each new instance gets its own fresh Guid, so two default-built units never share one
        /// unless a caller assigns it.
        /// </summary>
        private Guid _guid = Guid.NewGuid();
        public Guid Guid
        {
            get => _guid;
            set => SetProperty(ref _guid, value);
        }

        /// <summary>
        /// Starts at -1 until an id is assigned.
        /// </summary>
        private int _id = -1;
        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        private string _displayValue = "";
        public string DisplayValue
        {
            get => _displayValue;
            set => SetProperty(ref _displayValue, value);
        }

        private string _icon = "";
        public string Icon
        {
            get => _icon;
            set => SetProperty(ref _icon, value);
        } 

        private string _group = "";
        public string Group
        {
            get => _group;
            set => SetProperty(ref _group, value);
        }

        /// <summary>
        /// Starts as a new instance, so reading its members on a default unit does not hit null
        /// unless null is set later.
        /// </summary>
        private CompanyOperationType _companyOperationType = new CompanyOperationType();
        /// <summary>
        /// Gets or sets this <see cref="BusinessUnit"/> operational specific configurations
        /// </summary>
        public CompanyOperationType CompanyOperationType
        {
            get => _companyOperationType;
            set => SetProperty(ref _companyOperationType, value);
        }

    }
}
