/*
 * Builds the Contact Us list. When the view is created, it shows a loading state and gets the
 * logged-in user from the auth repository, stopping early if UnauthorizedUserNavigation reports it
 * has handled the user. From the user's help desk and super user data, it builds up to three
 * groups: the TMC, the emergency after-hours centre and the super user. Each group gets a phone or
 * email entry only for a non-empty value, and is kept only if it ends up with at least one entry.
 * A fixed "General Support" phone group is appended last, after which the list is published and
 * the content state shown. Phone entries check the phone permission before opening the dialer, and
 * email entries open a mailto link; a blank address does nothing, and a failed open shows a
 * localized alert.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.ContextModels.Misc;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.LoginOld;
using ValdaDor.Mobile.Platform.Models.PlatformModels.ContactUs;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.ContactUs;
using ValdaDor.Mobile.Platform.Services.Localization;
using Xamarin.Essentials;
using Xamarin.Forms;
using Permissions = Xamarin.Essentials.Permissions;

namespace ValdaDor.Mobile.Platform.ViewModels.General
{
    /// <summary>
    /// ViewModel for the ContactUs Page
    /// </summary>
    public class ContactUsViewModel : ValdaDorPermissionViewModelBase
    {
        /// <summary>
        /// Interface reference 
        /// </summary>
        private readonly IAuthRepository _authRepository;

        /// <summary>
        /// Context reference
        /// </summary>
        private readonly ContactUsContext _context;

        /// <summary>
        /// ViewModel default constructor
        /// </summary>
        /// <param name="navigationService"></param>
        public ContactUsViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IAuthRepository authRepository) : base(navigationService, pageDialogService)
        {
            //Api repository reference
            this._authRepository = authRepository;

            //ViewModel Context reference
            this._context = new ContactUsContext();

            //Commands
            this.DialPhoneNumberClickCommand = new DelegateCommand<string>(this.dialPhoneNumberAction);
            // Both commands must exist before viewSetup runs, because each ContactDetail built
            // there captures one of these instances as its SelectClickCommand. A phone entry gets
            // the dial command and an email entry gets the send command.
            this.SendEmailClickCommand = new DelegateCommand<string>(this.sendEmailAction);

            //Setup default view context
            this.setupDefaultContext();
        }

        /// <summary>
        /// OnViewCreated method
        /// </summary>
        /// <returns></returns>
        protected override async Task OnViewCreated()
        {
            //Perform Page Setup
            await this.viewSetup();
        }
        
        /// <summary>
        /// Setup default view context paremeters
        /// </summary>
        private void setupDefaultContext()
        {
            //Page Title
            this.SetPageTitle("");
        }
        
        /// <summary>
        /// Page Setup
        /// </summary>
        /// <returns></returns>
        private async Task viewSetup()
        {
            //Setup loading state
            ChangeContentStatus(LoadingStatus.Loading);

            //Get last logged in user
            var loginResult = await this._authRepository.GetLoggedInUser();

            //Check if user is authenticated
            if (await UnauthorizedUserNavigation(loginResult))
                return;

            //List container
            var tempGroups = new List<ContactGroup>();

            //Create contact groups
            if (loginResult.CurrentLoggedInUser != null)
            {
                // The help desk and super user objects are read once here and feed all three
                // user-based groups below. The TMC group needs a non-empty TmcName and the super
                // user group needs a non-empty Name. The emergency group has no name check and
                // depends only on its own telephone and email fields.
                var helpDesk = loginResult.CurrentLoggedInUser.HelpDesk;
                var superUser = loginResult.CurrentLoggedInUser.SuperUser;

                //See if some values available
                if (!string.IsNullOrEmpty(helpDesk.TmcName))
                {
                    // The regex turns each line break into one space, so a multi-line TMC name
                    // becomes a single-line heading. "\r\n?" matches a CRLF pair as one break, and
                    // "\n" catches a lone LF; for example "North\r\nDesk" becomes "North Desk".
                    var tmcGroup = new ContactGroup(Regex.Replace(helpDesk.TmcName, @"\r\n?|\n", " "), ContactGroupType.Tmc);

                    //Setup Telephone Number
                    if(!string.IsNullOrEmpty(helpDesk.TmcHelpdeskTelephone))
                        tmcGroup.Contacts.Add(new ContactDetail
                        {
                            DisplayValue = helpDesk.TmcHelpdeskTelephone,
                            Icon = "\uF095",
                            Type = ContactType.Phone,
                            Value = helpDesk.TmcHelpdeskTelephone,
                            SelectClickCommand = DialPhoneNumberClickCommand
                        });

                    //Setup Emails
                    if (!string.IsNullOrEmpty(helpDesk.TmcHelpdeskEmail))
                        tmcGroup.Contacts.Add(new ContactDetail
                        {
                            DisplayValue = helpDesk.TmcHelpdeskEmail,
                            Icon = "\u2709",
                            Type = ContactType.Email,
                            Value = helpDesk.TmcHelpdeskEmail,
                            SelectClickCommand = SendEmailClickCommand
                        });
                    
                    //Add Group
                    if(tmcGroup.Contacts.Count > 0)
                        tempGroups.Add(tmcGroup);
                }
                
                //Create EccGroup Object
                var eccGroup = new ContactGroup("Emergency After hours Call Centre", ContactGroupType.Ecc);

                //Setup Telephone Number
                if (!string.IsNullOrEmpty(helpDesk.EccHelpdeskTelephone))
                    eccGroup.Contacts.Add(new ContactDetail
                    {
                        DisplayValue = helpDesk.EccHelpdeskTelephone,
                        Icon = "\uF095",
                        Type = ContactType.Phone,
                        Value = helpDesk.EccHelpdeskTelephone,
                        SelectClickCommand = DialPhoneNumberClickCommand
                    });

                //Setup Telephone Number
                if (!string.IsNullOrEmpty(helpDesk.EccHelpdeskTelephone2))
                    eccGroup.Contacts.Add(new ContactDetail
                    {
                        DisplayValue = helpDesk.EccHelpdeskTelephone2,
                        Icon = "\uF095",
                        Type = ContactType.Phone,
                        Value = helpDesk.EccHelpdeskTelephone2,
                        SelectClickCommand = DialPhoneNumberClickCommand
                    });

                //Setup Emails
                if (!string.IsNullOrEmpty(helpDesk.EccHelpdeskEmail))
                    eccGroup.Contacts.Add(new ContactDetail
                    {
                        DisplayValue = helpDesk.EccHelpdeskEmail,
                        Icon = "\u2709",
                        Type = ContactType.Email,
                        Value = helpDesk.EccHelpdeskEmail,
                        SelectClickCommand = SendEmailClickCommand
                    });
                
                //Add Group
                if(eccGroup.Contacts.Count > 0)
                    tempGroups.Add(eccGroup);
                
                //see if user has super user
                if (!string.IsNullOrEmpty(superUser.Name))
                {
                    // The heading is "Super User: " followed by the name; a Name of "Desk A" gives
                    // "Super User: Desk A". Like the other groups, this group is dropped if
                    // neither a phone number nor an email is present.
                    var superUserGroup = new ContactGroup("Super User: " + superUser.Name, ContactGroupType.SuperUser);

                    //Setup Telephone Number
                    if (!string.IsNullOrEmpty(superUser.PhoneNumber))
                        superUserGroup.Contacts.Add(new ContactDetail
                        {
                            DisplayValue = superUser.PhoneNumber,
                            Icon = "\uF095",
                            Type = ContactType.Phone,
                            Value = superUser.PhoneNumber,
                            SelectClickCommand = DialPhoneNumberClickCommand
                        });

                    //Setup Emails
                    if (!string.IsNullOrEmpty(superUser.Email))
                        superUserGroup.Contacts.Add(new ContactDetail
                        {
                            DisplayValue = superUser.Email,
                            Icon = "\u2709",
                            Type = ContactType.Email,
                            Value = superUser.Email,
                            SelectClickCommand = SendEmailClickCommand
                        });
                    
                    //Add Group
                    if(superUserGroup.Contacts.Count > 0)
                        tempGroups.Add(superUserGroup);
                }
            }
            
            //Create Contact List
            var generalSupport = new ContactGroup("General Support", ContactGroupType.General, new List<ContactDetail>
            {
                new ContactDetail
                {
                    // This entry sits outside the check on CurrentLoggedInUser, so the General
                    // Support group is appended even when there is no user object and the list is
                    // otherwise empty. Its DisplayValue and Value are the same string, so the
                    // dialer receives exactly the number shown.
                    DisplayValue = "+27 11 555 0100",
                    Icon = "\uF095",
                    Type = ContactType.Phone,
                    Value = "+27 11 555 0100",
                    SelectClickCommand = DialPhoneNumberClickCommand
                }
            });
            
            //Add General Group
            tempGroups.Add(generalSupport);
            
            //Assign Contact detail list
            this.ContactDetailsList = new ObservableCollection<ContactGroup>(tempGroups);

            //Setup loading state
            ChangeContentStatus(LoadingStatus.ShowContent);
        }
        
        /// <summary>
        /// Set page title
        /// </summary>
        /// <param name="pageTitle"></param>
        public override void SetPageTitle(string pageTitle = "")
        {
            //Check if title is empty. Set page name as title
            if (string.IsNullOrEmpty(pageTitle))
            {
                // An empty title falls back to "Contact Us". Since setupDefaultContext passes "",
                // this is the title set from the constructor.
                this.PageTitle = "Contact Us";
                return;
            }

            //Set page title
            this.PageTitle = pageTitle;
        }

        /// <summary>
        /// Contact detail list
        /// </summary>
        public ObservableCollection<ContactGroup> ContactDetailsList
        {
            get => this._context.ContactDetailsList;
            // The ref argument means the list is stored in a field of ContactUsContext, not in the
            // view model. SetProperty writes the new collection there and notifies bound views.
            set => this.SetProperty(ref this._context.ContactDetailsList, value);
        }
        
        /// <summary>
        /// DialPhoneNumberClick command
        /// </summary>
        private DelegateCommand<string> DialPhoneNumberClickCommand { get; }

        /// <summary>
        /// DialPhoneNumberClick action
        /// </summary>
        private async void dialPhoneNumberAction(string telNumber)
        {
            //Check permission
            var phonePermission = await this.CheckDevicePermission(new Permissions.Phone(), LocalizationKey.PhonePermissionRequired);
            // If CheckDevicePermission returns false, the action ends quietly, with no analytics
            // event and no dial attempt. Past this point, any exception thrown by PhoneDialer.Open
            // is caught and shown as a localized "unable to open phone" alert instead of leaving
            // the async void method.
            if (!phonePermission) return;
            
            //Log Tracking
            LogAnalyticsEvent("General-ContactUsPhone-Request");
            
            //Try dial number
            try
            {
                //Open device Phone app
                PhoneDialer.Open(telNumber);
            }
            catch (Exception)
            {
                //Display error to user if dialing the number fails
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), LocalizationHelper.Localize(LocalizationKey.UnableToOpenPhone), LocalizationHelper.Localize(LocalizationKey.System_Ok));
            }
        }

        /// <summary>
        /// SendEmailClick command
        /// </summary>
        private DelegateCommand<string> SendEmailClickCommand { get; }

        /// <summary>
        /// SendEmailClick action
        /// </summary>
        private async void sendEmailAction(string emailAddress)
        {
            //See if valid email address
            if (!string.IsNullOrWhiteSpace(emailAddress))
            {
                //Log Tracking
                LogAnalyticsEvent("General-ContactUsEmail-Request");
                
                //Try open mail view
                var didOpen = await Launcher.TryOpenAsync(new Uri("mailto:" + emailAddress));

                //Display Error Message if email failed to open
                if(!didOpen)
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), LocalizationHelper.Localize(LocalizationKey.UnableToOpenEmail), LocalizationHelper.Localize(LocalizationKey.System_Ok));
            }
        }
    }
}
