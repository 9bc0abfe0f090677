/*
 * Lets the user replace the image behind a receipt or a travel attachment with an edited version.
 * viewSetup looks for an "EditReceipt" parameter first and then an "EditTravelAttachment"
 * parameter. It keeps the matching object and shows its local file, or shows an alert and goes
 * back when neither is found. The view passes the edited image to SaveImageClickCommand as a
 * Stream. saveImageAction deletes the old file, writes the stream under the attachment's CleanName
 * and Extension, and stores the new path on the same object. It then goes back and hands that
 * object to the previous page under the key it came in with. When a receipt is set, the
 * travel-attachment branch is never reached.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.IO;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Receipt;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.ViewModels.General
{
    public class ImageEditorViewModel : ValdaDorViewModelBase
    {
        private readonly IFileManager _fileManager;
        /// <summary>
        /// Holds a ReceiptAttachment from navigation, so that type must be assignable to
        /// Attachment.
        /// </summary>
        private Attachment _receipt;
        private AttachmentTravel _travelAttachment;
        private ImageSource _attachment;

        public ImageEditorViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IFileManager fileManager) : base(navigationService, pageDialogService)
        {
            HasBackButton = false;
            HasNavigationBar = false;
            _fileManager = fileManager;
            // The view invokes this with the edited image data as a Stream.
            SaveImageClickCommand = new DelegateCommand<Stream>(saveImageAction);
            setupDefaultContext();
        }

        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        private void setupDefaultContext()
        {
            SetPageTitle();
        }

        private async Task viewSetup()
        {
            // The type pattern means a key holding a value of the wrong type falls through to the
            // next branch.
            if (NavigationParameters.ContainsKey("EditReceipt") && NavigationParameters["EditReceipt"] is ReceiptAttachment receipt)
            {
                _receipt = receipt;

                // Displays the current file at LocalPath, the same file that is deleted once a
                // save goes through.
                Attachment = ImageSource.FromFile(receipt.LocalPath);

                ChangeContentStatus(LoadingStatus.ShowContent);
            }
            else if (NavigationParameters.ContainsKey("EditTravelAttachment") && NavigationParameters["EditTravelAttachment"] is AttachmentTravel travelAttachment)
            {
                _travelAttachment = travelAttachment;

                Attachment = ImageSource.FromFile(travelAttachment.LocalPath);

                ChangeContentStatus(LoadingStatus.ShowContent);
            }
            else
            {
                // Reached when neither key holds a matching object, which leaves both fields null,
                // so a later save does nothing.
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), LocalizationHelper.Localize(LocalizationKey.EditReceiptMissingError), LocalizationHelper.Localize(LocalizationKey.Close));

                LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - No Editable Receipt Found");
                await NavigationService.GoBackAsync();
            }
        }

        public override void SetPageTitle(string pageTitle = "")
        {
            //IF THE NEW TITLE IS BLANK, SET DEFAULT PAGE TITLE
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "Edit Image";
            }
            else
            {
                //SET THE NEW PAGE TITLE
                PageTitle = pageTitle;
            }
        }

        public ImageSource Attachment
        {
            get => _attachment;
            set => SetProperty(ref _attachment, value);
        }

        public DelegateCommand<Stream> SaveImageClickCommand { get; }

        /// <summary>
        /// Deletion comes before the save, so the previous file is gone before the new one is
        /// written.
        /// </summary>
        private async void saveImageAction(Stream newFile)
        {
            if (_receipt != null)
            {
                if (_receipt?.LocalPath != null)
                {
                    if (_receipt != null && newFile != null && _fileManager.CheckIfFileExists( _receipt.LocalPath))
                    {
                        // The old file is deleted only when a new stream is present, so a null
                        // stream leaves the existing file in place.
                        _fileManager.DeleteFile(_receipt.LocalPath);
                    }
                }

                //SAVE THE RECEIPT TO THE DEVICE
                if (_receipt == null || newFile == null) return;

                // LocalPath is replaced with whatever path SaveFileToDevice returns, which need
                // not match the old path.
                _receipt.LocalPath = await _fileManager.SaveFileToDevice(newFile, _receipt.CleanName, _receipt.Extension);

                // Waits a fixed 500 ms after saving before navigating back.
                await Task.Delay(500);

                // Reuses the incoming key, so the previous page receives the updated object under
                // the key it sent.
                var navigationParams = new NavigationParameters
                {
                    {"EditReceipt", _receipt }
                };

                LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Receipt Successfully Edited");
                await NavigationService.GoBackAsync(navigationParams);
            }
            else if (_travelAttachment != null)
            {
                // Follows the same delete, save and return steps as the receipt branch, but uses
                // the travel attachment and its own key.
                if (_travelAttachment?.LocalPath != null)
                {
                    if (_travelAttachment != null && newFile != null && _fileManager.CheckIfFileExists( _travelAttachment.LocalPath))
                    {
                        _fileManager.DeleteFile(_travelAttachment.LocalPath);
                    }
                }

                //SAVE THE receipt / attachment TO THE DEVICE
                if (_travelAttachment == null || newFile == null) return;

                _travelAttachment.LocalPath = await _fileManager.SaveFileToDevice(newFile, _travelAttachment.CleanName, _travelAttachment.Extension);

                await Task.Delay(500);

                var navigationParams = new NavigationParameters
                {
                    {"EditTravelAttachment", _travelAttachment }
                };

                LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Travel Attachment Successfully Edited");
                await NavigationService.GoBackAsync(navigationParams);
            }
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // The key check keeps a second "EditReceipt" entry from being added on repeated
            // navigations away.
            if (NavigationParameters.ContainsKey("EditReceipt"))
                return;

            // In travel-attachment mode _receipt is null, so a null value is stored under this
            // key.
            NavigationParameters.Add("EditReceipt", _receipt);
        }
    }
}
