/*
 * Holds the sign-in options for single sign-on and password login, plus a URL. The class derives
 * from Prism's BindableBase, so bound views are notified when a value changes.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Auth.Login
{
    /// <summary>
    /// Each setter calls SetProperty, which raises PropertyChanged only when the new value differs
    /// from the stored one. The three flags are independent, and the class does not reconcile them
    /// with each other.
    /// </summary>
    public class SsoSettings : BindableBase
    {
        private bool _useSso;
        public bool UseSso
        {
            get => _useSso;
            set => SetProperty(ref _useSso, value);
        }
        
        private bool _usePassword;
        public bool UsePassword
        {
            get => _usePassword;
            set => SetProperty(ref _usePassword, value);
        }
        
        private bool _forceSso;
        public bool ForceSso
        {
            get => _forceSso;
            set => SetProperty(ref _forceSso, value);
        }
        
        private string _url = string.Empty;
        public string Url
        {
            get => _url;
            set => SetProperty(ref _url, value);
        }
    }
}
