/*
 * The main tab shell's view model. It builds a five-entry bottom menu, then, once the view is
 * created, reads a remote feature toggle and the expense permissions to decide whether the
 * Approval entry is swapped for an expense entry and which center action buttons show. Menu taps
 * go through menuNavigateAction, which either navigates straight to the item's URL or confirms and
 * runs the logout sequence. Action-button taps go through actionButtonAction, which for the
 * receipt button first captures, saves and syncs a photo as a receipt attachment. The menu
 * collection lives on _context, and viewSetup edits it by index, so it must run after the
 * constructor has filled it.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LaunchDarkly.Sdk;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Prism.Commands;
using Prism.Common;
using Prism.Navigation;
using Prism.Services;
using Syncfusion.DataSource.Extensions;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Models;
using ValdaDor.Mobile.Platform.Models.ContextModels.Misc;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Receipt;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.Enums.Sync;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.Navigation;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Navigation;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.AppLink;
using ValdaDor.Mobile.Platform.Services.AppSettings;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;
using ValdaDor.Mobile.Platform.Services.RemoteAppConfiguration;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.ViewModels.AppCore
{
    /// <summary>
    /// The base class is typed to ReceiptAttachment, which gives addNewAttachment the shared
    /// FileManager and the AttachmentType it stamps on each new receipt.
    /// </summary>
    public class AppMainViewModel : ValdaDorFileManagerViewModelBase<ReceiptAttachment>
    {
        #region "Class Variables"

        private readonly IExpenseRepository _expenseRepository;
        private readonly IAuthRepository _authRepository;
        /// <summary>
        /// Holds the menu collection that backs NavigationMenuItems. The property setter passes
        /// this collection to SetProperty by ref, so NavigationMenuContext has to expose it as a
        /// field.
        /// </summary>
        private readonly NavigationMenuContext _context;
        /// <summary>
        /// Set only by viewSetup when the permissions call succeeds. On failure it keeps its
        /// default of false, so the expense entry and both expense buttons stay hidden.
        /// </summary>
        private bool _showExpenseClaims;
        private string _appVersion;
        private bool _hasCenterButton;

        /// <summary>
        /// The three Has*ActionButton flags are written only by the matching *ActionButtonItem
        /// setters, so each one mirrors whether that slot holds a button.
        /// </summary>
        private bool _hasLeftActionButton;

        private bool _hasMiddleActionButton;

        private bool _hasRightActionButton;

        private AppActionButtonItem _leftActionButtonItem;

        private AppActionButtonItem _middleActionButtonItem;

        private AppActionButtonItem _rightActionButtonItem;

        #endregion

        #region "Class Constructor"

        public AppMainViewModel(INavigationService navigationService, IPageDialogService pageDialogService,
            IFileManager fileManager, IAttachmentRepository attachmentRepository, IExpenseRepository expenseRepository,
            IAuthRepository authRepository)
            : base(navigationService, pageDialogService, fileManager, attachmentRepository)
        {
            // New receipts are tagged as expense attachments. Automatic app-link handling is
            // switched off here, and viewSetup calls HandleAppLinkNavigation itself once the menu
            // and buttons are in place.
            AttachmentType = AttachmentType.ExpenseAttachments;
            EnabledAppLinkHandling = false;
            HasBackButton = false;
            HasNavigationBar = false;

            _expenseRepository = expenseRepository;
            _authRepository = authRepository;

            _context = new NavigationMenuContext();

            MenuNavigateClickCommand = new DelegateCommand<MainMenuNavigationItem>(menuNavigateAction);
            
            ActionButtonClickCommand = new DelegateCommand<AppActionButtonItem>(actionButtonAction);

            // Gives _context an empty collection first. The initializer below then replaces it
            // through the NavigationMenuItems setter. The order of the entries matters: viewSetup
            // later finds the center placeholder by type and inserts the expense entry at index 3,
            // the slot Approval leaves free.
            setupDefaultContext();

            // Setup Main Menu
            NavigationMenuItems = new ObservableCollection<MainMenuNavigationItem>
            {
                new() {Title = "Home", Icon = "\ue00d", CellType = NavigationCellType.Normal, MenuType = MainMenuItemType.Home},
                new() {Title = "Travel", Icon = "\ue58f", CellType = NavigationCellType.Normal, MenuType = MainMenuItemType.Travel},
                new() {Title = "", Icon = "", CellType = NavigationCellType.Normal, MenuType = MainMenuItemType.CenterActionButton},
                new() {Title = "Approval", Icon = "\uf336", CellType = NavigationCellType.Normal, MenuType = MainMenuItemType.Approval},
                new() {Title = "Menu", Icon = "\uf0c9", CellType = NavigationCellType.Normal, MenuType = MainMenuItemType.AppMenu}
            };
        }

        #endregion

        #region "Class Core"

        /// <summary>
        /// Awaiting viewSetup here means the menu and buttons change only after construction, when
        /// the menu list already holds its five default entries.
        /// </summary>
        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        private void setupDefaultContext()
        {
            _context.NavigationMenuItems = new ObservableCollection<MainMenuNavigationItem>();
        }

        /// <summary>
        /// Works out the menu and center buttons from two inputs. The first is the
        /// "book-now-toggle" remote flag, which drives the left button. The second is the expense
        /// permissions, which drive the expense entry plus the middle and right buttons. With both
        /// on, the center shows three buttons. With only the toggle on, one button shows. With only
        /// expenses on, two buttons show. With neither on, the center placeholder is removed.
        /// </summary>
        private async Task viewSetup()
        {
            // Setup Main Menu Custom Header
            AppVersion = $"{AppSettingsManager.Settings["AppSettings:General:EnvironmentName"]}: {VersionTracking.CurrentVersion}";

            // Get the travel booking feature flag
            var travelBookingConfig =
                RemoteConfigManager.Current.GetFeatureToggleConfig("book-now-toggle");

            // Get the Expense Permissions
            var permissionsResult = await _expenseRepository.GetExpensePermissions(true);
            // Either expense claims or credit card reconciliation being enabled is enough to show
            // the expense features.
            if (permissionsResult.IsSuccess)
            {
                _showExpenseClaims = permissionsResult.Data.IsExpenseClaimsEnabled ||
                                     permissionsResult.Data.IsCreditCardReconEnabled;
            }

            // Candidate buttons. Any one still null after the checks below is treated as absent
            // when the slots are placed.
            AppActionButtonItem leftButton = null;
            AppActionButtonItem middleButton = null;
            AppActionButtonItem rightButton = null;

            // The travel button is offered only if the toggle lookup succeeded and its variation
            // is Available. A failed lookup leaves it null.
            if (travelBookingConfig.IsSuccess && travelBookingConfig.Data.VariationType == VariationType.Available)
                leftButton = new AppActionButtonItem
                {
                    Icon = "\uf5b0",
                    MenuType = MainMenuItemType.BookNowActionButton,
                    TabToSelect = "TravelMenuPage",
                    NavigationPath = "NewBookingPage"
                };

            // Starting from [Home, Travel, Center, Approval, Menu], removing Approval gives [Home,
            // Travel, Center, Menu]. The insert at index 3 then gives [Home, Travel, Center,
            // weExpense, Menu].
            if (_showExpenseClaims)
            {
                // Remove the Approvals menu item and add the weExpense menu item

                var menuOption = NavigationMenuItems.FirstOrDefault(x =>
                    x.MenuType == MainMenuItemType.Approval);

                if (!(menuOption is null))
                {
                    NavigationMenuItems.Remove(menuOption);
                }

                NavigationMenuItems.Insert(3, new MainMenuNavigationItem
                {
                    Title = "weExpense",
                    Icon = "\ue528",
                    NavigationUrl = "NavigationPage/ExpenseMenuPage",
                    CellType = NavigationCellType.Normal,
                    MenuType = MainMenuItemType.Expense
                });

                // The middle and right buttons are only ever created together in this branch, so
                // the two are either both null or both set. That is why the placement below checks
                // just three combinations.
                middleButton = new AppActionButtonItem
                {
                    Icon = "\uf030",
                    MenuType = MainMenuItemType.AddReceiptActionButton,
                    TabToSelect = "ExpenseMenuPage",
                    NavigationPath = "MyReceiptsListPage"
                };

                rightButton = new AppActionButtonItem
                {
                    Icon = "\uf873",
                    MenuType = MainMenuItemType.NewClaimActionButton,
                    TabToSelect = "ExpenseMenuPage",
                    NavigationPath = "NewExpenseClaimPage"
                };
            }

            // Remove the center menu item if there is no action for it
            if (leftButton is null && middleButton is null && rightButton is null)
            {
                // HasCenterButton is cleared only if the placeholder is found. Otherwise it keeps
                // its default of false.
                var menuOption = NavigationMenuItems.FirstOrDefault(x => x.MenuType == MainMenuItemType.CenterActionButton);

                if (!(menuOption is null))
                {
                    NavigationMenuItems.Remove(menuOption);
                    HasCenterButton = false;
                }
            }
            else
            {
                // Set the correct button placement 
                if (!(leftButton is null) && !(middleButton is null) && !(rightButton is null))
                {
                    // All three candidates fill their own slots.
                    LeftActionButtonItem = leftButton;
                    MiddleActionButtonItem = middleButton;
                    RightActionButtonItem = rightButton;
                }

                if (!(leftButton is null) && middleButton is null && rightButton is null)
                {
                    // A lone travel button goes in the middle slot, so it sits centered. The left
                    // and right slots stay unset and their Has flags stay false.
                    MiddleActionButtonItem = leftButton;
                }

                if (leftButton is null && !(middleButton is null) && !(rightButton is null))
                {
                    // With expenses on and no travel button, the two expense buttons take the
                    // outer slots and the middle slot is left unset, so HasMiddleActionButton
                    // stays false.
                    LeftActionButtonItem = middleButton;
                    RightActionButtonItem = rightButton;
                }

                HasCenterButton = true;
            }

            // Attempt to run the route after all views are loaded from AppLinks for Recent Page scenarios.
            HandleAppLinkNavigation();
        }

        /// <summary>
        /// Null and empty titles both collapse to "", so this method never leaves PageTitle null.
        /// </summary>
        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "";
            }
            else
                PageTitle = pageTitle; // else Page title will be set as what is in PageTitle Argument
        }

        #endregion

        #region "Class Properties"

        public ObservableCollection<MainMenuNavigationItem> NavigationMenuItems
        {
            get => _context.NavigationMenuItems;
            // The backing store is the collection on _context, so replacing it here also replaces
            // what _context holds.
            set => SetProperty(ref _context.NavigationMenuItems, value);
        }

        public string AppVersion
        {
            get => _appVersion;
            set => SetProperty(ref _appVersion, value);
        }

        public bool HasCenterButton
        {
            get => _hasCenterButton;
            set => SetProperty(ref _hasCenterButton, value);
        }

        public bool HasLeftActionButton
        {
            get => _hasLeftActionButton;
            set => SetProperty(ref _hasLeftActionButton, value);
        }

        public bool HasMiddleActionButton
        {
            get => _hasMiddleActionButton;
            set => SetProperty(ref _hasMiddleActionButton, value);
        }

        public bool HasRightActionButton
        {
            get => _hasRightActionButton;
            set => SetProperty(ref _hasRightActionButton, value);
        }

        public AppActionButtonItem LeftActionButtonItem
        {
            get => _leftActionButtonItem;
            set
            {
                // The visibility flag is updated before the item itself, so listeners see its
                // change notification first. Assigning null hides the slot.
                HasLeftActionButton = value is not null;
                SetProperty(ref _leftActionButtonItem, value);
            }
        }

        public AppActionButtonItem MiddleActionButtonItem
        {
            get => _middleActionButtonItem;
            set
            {
                // Same pattern as the left slot: a null item sets HasMiddleActionButton to false.
                HasMiddleActionButton = value is not null;
                SetProperty(ref _middleActionButtonItem, value);
            }
        }

        public AppActionButtonItem RightActionButtonItem
        {
            get => _rightActionButtonItem;
            set
            {
                // Same pattern as the left slot: a null item sets HasRightActionButton to false.
                HasRightActionButton = value is not null;
                SetProperty(ref _rightActionButtonItem, value);
            }
        }

        #endregion

        #region "Class Commands"

        /// <summary>
        /// Bound to the bottom menu entries. It runs menuNavigateAction, which ignores a null
        /// parameter.
        /// </summary>
        public DelegateCommand<MainMenuNavigationItem> MenuNavigateClickCommand { get; }
        /// <summary>
        /// Bound to the center action buttons. It runs actionButtonAction.
        /// </summary>
        public DelegateCommand<AppActionButtonItem> ActionButtonClickCommand { get; }

        /// <summary>
        /// Normal cells navigate immediately and return. Any other cell type falls through to the
        /// confirmed logout flow inside the try block.
        /// </summary>
        private async void menuNavigateAction(MainMenuNavigationItem item)
        {
            if (item is null) return;

            // For most pages that don't need a login screen
            if (item.CellType == NavigationCellType.Normal)
            {
                // This is a temporary fix since I don't know why weExpense is showing up in a blank webview
                if (item.Title == "weExpense")
                {
                    // The expense entry is routed to its fixed page rather than through
                    // item.NavigationUrl.
                    LoggingManager.Current.AddActionBreadcrumb("Expense Menu");

                    await NavigationHandler.NavigateToPageAsync(NavigationService,
                        "NavigationPage/ExpenseMenuPage");
                    return;
                }
                
                // This is where the action is handled for most of the app menu items
                LoggingManager.Current.AddActionBreadcrumb($"Navigating To {item.NavigationUrl}");
                await NavigationHandler.NavigateToPageAsync(NavigationService, item.NavigationUrl);
                
                return;
            }

            // Logout flow. IsLoading is cleared in the finally block, whether the user cancels,
            // logs out or hits an error.
            try
            {
                item.IsLoading = true;

                // The call returns true only when the Yes button is chosen. Cancel skips the whole
                // block.
                var response = await PageDialogService.DisplayAlertAsync(
                    LocalizationHelper.Localize(LocalizationKey.Confirm),
                    LocalizationHelper.Localize(LocalizationKey.AreYouSure),
                    LocalizationHelper.Localize(LocalizationKey.Yes),
                    LocalizationHelper.Localize(LocalizationKey.Cancel));

                if (response)
                {
                    item.IsLoading = true;

                    var loginResult = await _authRepository.GetLoggedInUser();

                    // When no logged-in user can be read, the app goes straight to login and
                    // Logout is not called.
                    if (loginResult.HasFailed)
                    {
                        LoggingManager.Current.AddActionBreadcrumb("Login");
                        await NavigationHandler.NavigateToLogin(NavigationService);
                        return;
                    }

                    // The single sign-on logout page is opened only when the device is online, the
                    // user signed in via SSO, and a logout URL is present. Logout and the login
                    // navigation below run in every case.
                    if (IsDeviceOnline() &&
                        !string.IsNullOrEmpty(loginResult.CurrentLoggedInUser.Sso.LogoutUrl) &&
                        loginResult.CurrentLoggedInUser.Sso.IsSsoLogin)
                    {
                        // Parameters read by WebPageManager: the page to load, a logout marker,
                        // and the title to show meanwhile.
                        var np = new NavigationParameters
                        {
                            {"WebUrl", loginResult.CurrentLoggedInUser.Sso.LogoutUrl},
                            {"IsLogout", true},
                            {"WebViewTitle", "Logging Out..."}
                        };
                        
                        LoggingManager.Current.AddActionBreadcrumb("Web Page Manager");

                        await NavigationHandler.NavigateToPageAsync(NavigationService,
                            "NavigationPage/WebPageManager", np);
                    }

                    // The local logout runs after any SSO web page has been opened.
                    await _authRepository.Logout(true);

                    LoggingManager.Current.AddActionBreadcrumb("Login");

                    await NavigationHandler.NavigateToLogin(NavigationService);
                }
            }
            catch (Exception ex)
            {
                // Any failure in the logout flow shows one generic message, then the finally block
                // clears the loading state.
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Confirm),
                    LocalizationHelper.Localize(LocalizationKey.AlertSomethingWentWrong),
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));
            }
            finally
            {
                item.IsLoading = false;
            }
        }

        /// <summary>
        /// The receipt button first captures and stores a photo and then asks whether to open the
        /// receipt list. Every button type that reaches the end is logged and handed to
        /// AppLinkManager for tab selection and navigation.
        /// </summary>
        private async void actionButtonAction(AppActionButtonItem item)
        {
            if (item is null) return;
            
            if (item.MenuType == MainMenuItemType.AddReceiptActionButton)
            {
                // this does not have a tab, add receipt here
                var cameraPermission =
                    await CheckDevicePermission<Permissions.Camera>(new Permissions.Camera(),
                        LocalizationKey.CameraPermissionRequired);

                // A denied camera permission ends the flow with no breadcrumb or navigation.
                if (!cameraPermission)
                {
                    return;
                }

                // On Android the app also checks the read-media-images permission and requests it
                // if not granted. The outcome of the request is not checked, so the flow goes on
                // either way.
                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    // Read images photos permissions
                    var readMediaImagePermission = DependencyService.Get<IReadMediaImagesPermission>();

                    var status = await readMediaImagePermission.CheckStatusAsync();

                    if (status != PermissionStatus.Granted)
                    {
                        // ReSharper disable once UnusedVariable
                        var requestStatus = await readMediaImagePermission.RequestAsync();
                    }
                }

                // Devices that cannot capture get a not-supported alert and stop here.
                if (!MediaPicker.IsCaptureSupported)
                {
                    await PageDialogService.DisplayAlertAsync(
                        LocalizationHelper.Localize(LocalizationKey.PageNotSupported),
                        LocalizationHelper.Localize(LocalizationKey.CameraIsNotSupported),
                        LocalizationHelper.Localize(LocalizationKey.System_Ok));

                    return;
                }

                IMedia media = CrossMedia.Current;

                // The photo is taken at medium size with compression quality 50, metadata kept,
                // and rotation applied.
                var file = await media.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    SaveToAlbum = false, // Save to Phone Photos Gallery
                    Name = $"ValdaDor_{DateTime.Now:yyyy-MM-dd hh:mm:ss:zz}",
                    SaveMetaData = true,
                    PhotoSize = PhotoSize.Medium,
                    CompressionQuality = 50,
                    RotateImage = true,
                });

                // A null result means no photo came back, and the flow ends quietly.
                if (file == null)
                    return;

                // The rotated stream is the one saved to the device, and its length is passed on
                // as the attachment's file size.
                var imageStream = file.GetStreamWithImageRotatedForExternalStorage();

                using (imageStream)
                {
                    // The capture's file name is split into name and extension for the device
                    // save. The returned path becomes the attachment's local path.
                    var savePath = await FileManager.SaveFileToDevice(imageStream,
                        Path.GetFileNameWithoutExtension(file.Path), Path.GetExtension(file.Path));

                    try
                    {
                        // addNewAttachment logs and rethrows any failure, which is caught here and
                        // shown as an error.
                        await addNewAttachment(savePath, Path.GetFileName(file.Path), imageStream.Length);
                    }
                    catch (Exception)
                    {
                        // After a failed attachment, the flow stops without navigating.
                        await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error),
                            LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured),
                            LocalizationHelper.Localize(LocalizationKey.System_Ok));
                        return;
                    }

                    // The ViewReceipts choice returns true and leads on to navigation. OK returns
                    // false.
                    var viewReceipts = await PageDialogService.DisplayAlertAsync(
                       LocalizationHelper.Localize(LocalizationKey.Confirm),
                        LocalizationHelper.Localize(LocalizationKey.ReceiptAdded),
                        LocalizationHelper.Localize(LocalizationKey.ViewReceipts),
                        LocalizationHelper.Localize(LocalizationKey.System_Ok));

                    // Choosing OK leaves the user on the current page.
                    if (!viewReceipts) return;
                }
            }

            // Any MenuType other than the three action-button types throws here, before
            // navigation.
            var breadcrumb = item.MenuType switch
            {
                MainMenuItemType.BookNowActionButton => "Book Now Action Button",
                MainMenuItemType.AddReceiptActionButton => "Book Now Action Button",
                MainMenuItemType.NewClaimActionButton => "Book Now Action Button",
                _ => throw new ArgumentOutOfRangeException()
            };

            // After logging, the item is passed to AppLinkManager.HandleActionButtonNavigation,
            // which uses the item's tab and navigation path.
            LoggingManager.Current.AddActionBreadcrumb(breadcrumb);

            // Trigger Action Button handle manually
            AppLinkManager.Current.HandleActionButtonNavigation(item);
        }

        /// <summary>
        /// Builds a receipt attachment from the saved file, loads its bytes and sends it through
        /// SyncReceipts. An empty path creates nothing and returns normally, so the caller still
        /// reports the receipt as added.
        /// </summary>
        private async Task addNewAttachment(string path, string fileName, long fileSize)
        {
            try
            {
                // Add new attachment to DB
                if (!string.IsNullOrEmpty(path))
                {
                    // The new attachment gets id 0 and an empty Guid. Its title is the file name
                    // without extension, and its local path is the saved path.
                    var attachment =
                        Attachment.CreateAttachment<ReceiptAttachment>(0, Guid.Empty, AttachmentType,
                            Path.GetFileNameWithoutExtension(fileName), fileSize, path, string.Empty);

                    // The OCR state is kept as the enum's name in Reason, marking the receipt as
                    // not yet sent for OCR.
                    attachment.Reason = OcrStatusType.NotSentForOcr.ToString();
                    attachment.SyncStatus = SyncStatusType.RequiresSync;
                    // Without a local path there is no file to read, so the attachment is marked
                    // Failed and SyncReceipts is never called.
                    if (string.IsNullOrEmpty(attachment.LocalPath))
                    {
                        attachment.SyncStatus = SyncStatusType.Failed;
                        return;
                    }

                    // The file is read back from the saved local path, so FileBytes holds what was
                    // written to the device.
                    attachment.FileBytes = FileManager.ReadStreamFully(FileManager.ReadFileFromPath(attachment.LocalPath));

                    attachment.SyncStatus = SyncStatusType.Successful;

                    // The OCR outcome is not inspected. SyncStatus is set to Success before and
                    // after the call whatever the result, and a thrown exception is logged and rethrown.
                    var attachmentOcrOutcome =
                        await _expenseRepository.SyncReceipts(new List<ReceiptAttachment> {attachment});

                    attachment.SyncStatus = SyncStatusType.Successful;
                }
            }
            catch (Exception e)
            {
                // Rethrowing after logging lets actionButtonAction catch the error and show its
                // alert.
                LogException(e, $"{nameof(AppMainViewModel)} - Add new Receipt");
                throw;
            }
        }

        public override void Destroy()
        {
            // Drops the remote configuration key-change subscription registered under the base
            // class's _RemoteConfigGuid.
            RemoteConfigManager.Current.UnsubscribeKeyChange(_RemoteConfigGuid);
        }

        #endregion
    }
}
