// Stand-in for Prism (Prism.Forms), written from this app's calls: the XML namespace that App.xaml,
// the pages and the dialogs use for PrismApplication, ViewModelLocator, EventToCommandBehavior and
// DialogLayout.
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Unity")]
[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Mvvm")]
[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Behaviors")]
[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Services.Dialogs")]
