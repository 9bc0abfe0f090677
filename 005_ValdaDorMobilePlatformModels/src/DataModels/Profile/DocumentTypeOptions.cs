/*
 * Holds the display texts and type flags for one kind of profile document, and offers static
 * factories that return a filled-in instance for general documents, visas, passports, driver's
 * licences and vaccinations. Each factory calls the parameterless constructor and then sets
 * properties through an object initializer, so every value passes through Prism's SetProperty
 * before any view has subscribed. The string constants are the keys the factories put in
 * DocumentType, and their casing varies, for example "PASSPORT" beside "Visa".
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Profile {
    public class DocumentTypeOptions : BindableBase {
        /// <summary>
        /// Sets every string to empty and every flag to false. The constructor body runs after the
        /// field initializers, so it replaces the "ADD DOCUMENT" initial value of
        /// _listAddButtonText, and a new instance starts with an empty ListAddButtonText.
        /// </summary>
        public DocumentTypeOptions() {
            _deleteDocumentText = "";
            _documentType = "";
            _documentTypeName = "";
            _isDriversLicense = false;
            _isGautrain = false;
            _isGeneralType = false;
            _isPassport = false;
            _isVaccination = false;
            _isVisa = false;
            _listAddButtonText = "";
            _listPageTitle = "";
            _noContextText = "";
            _saveButtonText = "";
        }

        /// <summary>
        /// The factories below take their DocumentType from these keys, one key per factory.
        /// </summary>
        public const string DriversType = "Drivers";
        public const string GautrainType = "Gautrain";
        public const string PassportType = "PASSPORT";
        public const string VaccinationsType = "Vaccinations";
        /// <summary>
        /// GetVaccinationOptions uses this singular form as DocumentTypeName while VaccinationsType
        /// becomes the DocumentType, so the two properties hold different strings.
        /// </summary>
        public const string VaccinationsAlternateType = "Vaccination";
        public const string VisaType = "Visa";
        public const string GeneralProfileType = "GENERALPROFILE";
        public const string GeneralProfileAlternateType = "General";

        private string _deleteDocumentText;
        private string _documentType;
        private string _documentTypeName;
        private bool _isDriversLicense;
        private bool _isGautrain;
        private bool _isGeneralType;
        private bool _isPassport;
        private bool _isVaccination;
        private bool _isVisa;
        private string _listAddButtonText = "ADD DOCUMENT";
        private string _listPageTitle;
        private string _noContextText;
        private string _saveButtonText;

        /// <summary>
        /// Each call returns a new instance, so a caller may change its texts without affecting
        /// options from other calls. For general documents the key is GENERALPROFILE and
        /// IsGeneralType is the only flag set.
        /// </summary>
        public static DocumentTypeOptions GetGeneralDocumentOptions() {
            return new DocumentTypeOptions {
                DocumentType = GeneralProfileType,
                DocumentTypeName = "Document",
                DeleteDocumentText = "Would you like to delete this document?",
                IsGeneralType = true,
                ListAddButtonText = "Add Document",
                NoContentText = "You have no Documents, add one below",
                SaveButtonText = "Save Document",
                ListPageTitle = "My Documents"
            };
        }

        /// <summary>
        /// VisaType is used for both DocumentType and DocumentTypeName, so changing that constant
        /// changes the key and the shown name together.
        /// </summary>
        public static DocumentTypeOptions GetVisaOptions() {
            return new DocumentTypeOptions {
                DocumentType = VisaType,
                DocumentTypeName = VisaType,
                DeleteDocumentText = "Would you like to delete this document?",
                IsVisa = true,
                ListAddButtonText = "Add Visa",
                NoContentText = "You have no Visas, add one below",
                SaveButtonText = "Save Visa",
                ListPageTitle = "My Visas"
            };
        }

        /// <summary>
        /// Pairs the upper-case key PASSPORT with the mixed-case name Passport.
        /// </summary>
        public static DocumentTypeOptions GetPassportOptions() {
            return new DocumentTypeOptions {
                DocumentType = PassportType,
                DocumentTypeName = "Passport",
                DeleteDocumentText = "Would you like to delete this document?",
                IsPassport = true,
                ListAddButtonText = "Add Passport",
                NoContentText = "You have no Passports, add one below",
                SaveButtonText = "Save Passport",
                ListPageTitle = "My Passports"
            };
        }

        /// <summary>
        /// The key is the short Drivers constant, while DocumentTypeName carries the longer display
        /// text.
        /// </summary>
        public static DocumentTypeOptions GetDriversLicenseOptions() {
            return new DocumentTypeOptions {
                DocumentType = DriversType,
                DocumentTypeName = "Drivers License",
                DeleteDocumentText = "Would you like to delete this document?",
                IsDriversLicense = true,
                ListAddButtonText = "Add Drivers License",
                NoContentText = "You have no Drivers License's, add one below",
                SaveButtonText = "Save License",
                ListPageTitle = "My Drivers Licenses"
            };
        }

        public static DocumentTypeOptions GetVaccinationOptions() {
            return new DocumentTypeOptions {
                DocumentType = VaccinationsType,
                DocumentTypeName = VaccinationsAlternateType,
                DeleteDocumentText = "Would you like to delete this document?",
                IsVaccination = true,
                ListAddButtonText = "Add Vaccination",
                NoContentText = "You have no Vaccinations, add one below",
                SaveButtonText = "Save Vaccination",
                ListPageTitle = "My Vaccinations"
            };
        }

        /// <summary>
        /// Each setter goes through SetProperty, which stores the value and raises PropertyChanged
        /// only when it differs from the current one, so assigning the same string again notifies
        /// no one.
        /// </summary>
        public string DocumentType {
            get => _documentType;
            set => SetProperty(ref _documentType, value);
        }

        public string ListAddButtonText {
            get => _listAddButtonText;
            set => SetProperty(ref _listAddButtonText, value);
        }

        public string SaveButtonText {
            get => _saveButtonText;
            set => SetProperty(ref _saveButtonText, value);
        }

        public string DeleteDocumentText {
            get => _deleteDocumentText;
            set => SetProperty(ref _deleteDocumentText, value);
        }

        /// <summary>
        /// NoContentText is stored in the _noContextText field.
        /// </summary>
        public string NoContentText {
            get => _noContextText;
            set => SetProperty(ref _noContextText, value);
        }

        public string DocumentTypeName {
            get => _documentTypeName;
            set => SetProperty(ref _documentTypeName, value);
        }

        /// <summary>
        /// The Is flags are separate booleans. A factory result has a single true flag only because
        /// the constructor clears them all and that factory sets one.
        /// </summary>
        public bool IsDriversLicense {
            get => _isDriversLicense;
            set => SetProperty(ref _isDriversLicense, value);
        }

        /// <summary>
        /// No factory here sets IsGautrain, so it stays false unless a caller assigns it.
        /// </summary>
        public bool IsGautrain {
            get => _isGautrain;
            set => SetProperty(ref _isGautrain, value);
        }

        public bool IsPassport {
            get => _isPassport;
            set => SetProperty(ref _isPassport, value);
        }

        public bool IsVaccination {
            get => _isVaccination;
            set => SetProperty(ref _isVaccination, value);
        }

        public bool IsVisa {
            get => _isVisa;
            set => SetProperty(ref _isVisa, value);
        }

        public bool IsGeneralType {
            get => _isGeneralType;
            set => SetProperty(ref _isGeneralType, value);
        }

        public string ListPageTitle {
            get => _listPageTitle;
            set => SetProperty(ref _listPageTitle, value);
        }
    }
}
