/*
 * Describes a traveller both as a person record and as an entry for the picker interfaces it
 * implements. The person record holds names, email, job title, employee number, mobile number,
 * policy group, guest flag and age category. For the picker it carries display texts, flags for
 * whether the second and third texts exist, a group and an icon. Every setter goes through
 * SetProperty, so only real changes raise PropertyChanged.
 */
using Prism.Mvvm;
using System;
using ValdaDor.Mobile.Platform.Abstractions.Picker;
using ValdaDor.Mobile.Platform.Models.Enums.Flight;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared
{
	public class Traveller : BindableBase, IMultiPickerValue, IGroupedPickerValue
	{
		/// <summary>
		/// Id and PolicyGroupId start at -1 until assigned, unlike IsGuest and the Has flags, which
		/// start false.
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

		/// <summary>
		/// This backing field belongs to the AgeCategory property declared at the end of the class.
		/// It starts at the enum's default zero value until it is set.
		/// </summary>
		private TravellerAgeType _ageCategory;

		private string _firstName = "";
		public string FirstName
		{
			get => _firstName;
			set => SetProperty(ref _firstName, value);
		}

		private string _lastName = "";
		public string LastName
		{
			get => _lastName;
			set => SetProperty(ref _lastName, value);
		}

		private string _emailAddress = "";
		public string EmailAddress
		{
			get => _emailAddress;
			set => SetProperty(ref _emailAddress, value);
		}

		private int _policyGroupId = -1;
		public int PolicyGroupId
		{
			get => _policyGroupId;
			set => SetProperty(ref _policyGroupId, value);
		}

		private string _policyGroupName = "";
		public string PolicyGroupName
		{
			get => _policyGroupName;
			set => SetProperty(ref _policyGroupName, value);
		}

		private bool _isGuest;
		public bool IsGuest
		{
			get => _isGuest;
			set => SetProperty(ref _isGuest, value);
		}

		private string _secondDisplayValue = "";
		public string SecondDisplayValue
		{
			get => _secondDisplayValue;
			set => SetProperty(ref _secondDisplayValue, value);
		}

		/// <summary>
		/// Each Has flag is set separately from the text it describes, so setting
		/// SecondDisplayValue does not turn HasSecondDisplayValue on; callers must keep each pair
		/// in step. The same holds for the third value.
		/// </summary>
		private bool _hasSecondDisplayValue;
		public bool HasSecondDisplayValue
		{
			get => _hasSecondDisplayValue;
			set => SetProperty(ref _hasSecondDisplayValue, value);
		}

		private string _thirdDisplayValue = "";
		public string ThirdDisplayValue
		{
			get => _thirdDisplayValue;
			set => SetProperty(ref _thirdDisplayValue, value);
		}

		private bool _hasThirdDisplayValue;
		public bool HasThirdDisplayValue
		{
			get => _hasThirdDisplayValue;
			set => SetProperty(ref _hasThirdDisplayValue, value);
		}

		private string _group = "";
		public string Group
		{
			get => _group;
			set => SetProperty(ref _group, value);
		}

		private string _icon = "";
		public string Icon
		{
			get => _icon;
			set => SetProperty(ref _icon, value);
		}

		/// <summary>
		/// Each instance gets a fresh Guid at construction, so travellers can be told apart even
		/// while Id is still -1.
		/// </summary>
		private Guid _guid = Guid.NewGuid();
		public Guid Guid
		{
			get => _guid;
			set => SetProperty(ref _guid, value);
		}

		private string _jobTitle = "";
		public string JobTitle
		{
			get => _jobTitle;
			set => SetProperty(ref _jobTitle, value);
		}

		private string _employeeNumber = "";
		public string EmployeeNumber
		{
			get => _employeeNumber;
			set => SetProperty(ref _employeeNumber, value);
		}

		private string _mobileNumber = "";
		public string MobileNumber
		{
			get => _mobileNumber;
			set => SetProperty(ref _mobileNumber, value);
		}

		public TravellerAgeType AgeCategory
		{
			get => _ageCategory;
			set => SetProperty(ref _ageCategory, value);
		}
	}
}
