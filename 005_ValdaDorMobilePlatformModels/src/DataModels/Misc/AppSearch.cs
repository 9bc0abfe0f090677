/*
 * Bindable searchable app entry that names a section and a navigation path, with Prism navigation
 * parameters to pass along. The constructors write fields directly, so no PropertyChanged is
 * raised while the object is built.
 */
using Prism.Mvvm;
using Prism.Navigation;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Misc
{
	public class AppSearch : BindableBase
	{
		private string _name;
		public string Name
		{
			get => _name;
			set => SetProperty(ref _name, value);
		}

		private string _section;
		public string Section
		{
			get => _section;
			set => SetProperty(ref _section, value);
		}
		private string _path;
		public string Path
		{
			get => _path;
			set => SetProperty(ref _path, value);
		}
		private NavigationParameters _navigationParameters;
		public NavigationParameters NavigationParameters
		{
			get => _navigationParameters;
			set => SetProperty(ref _navigationParameters, value);
		}

		public AppSearch()
		{
			this._name = "";
			this._section = "";
			this._path = "";
			this._navigationParameters = new NavigationParameters();
		}
		/// <summary>
		/// Gets its own empty NavigationParameters, as the parameterless constructor does, so
		/// callers can add to it without sharing.
		/// </summary>
		public AppSearch(string name, string section, string path)
		{
			this._name = name;
			this._section = section;
			this._path = path;
			this._navigationParameters = new NavigationParameters();
		}
		/// <summary>
		/// Stores the given parameters object as it is, so the caller's instance is shared and a
		/// null argument stays null.
		/// </summary>
		public AppSearch(string name, string section, string path, NavigationParameters navigationParameters)
		{
			this._name = name;
			this._section = section;
			this._path = path;
			this._navigationParameters = navigationParameters;
		}
	}
}
