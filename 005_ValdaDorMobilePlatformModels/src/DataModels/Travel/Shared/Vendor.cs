/*
 * Identifies a supplier by company id, code, name and logo. The company id starts at -1 and the
 * strings start empty until assigned; changes raise PropertyChanged.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared
{
	public class Vendor : BindableBase
	{
		private int _companyId = -1;
		public int CompanyId
		{
			get => _companyId;
			set => SetProperty(ref _companyId, value);
		}

		private string _code = "";
		public string Code
		{
			get => _code;
			set => SetProperty(ref _code, value);
		}

		private string _name = "";
		public string Name
		{
			get => _name;
			set => SetProperty(ref _name, value);
		}

		private string _logo = "";
		public string Logo
		{
			get => _logo;
			set => SetProperty(ref _logo, value);
		}
	}
}
