using System;
using System.Diagnostics.CodeAnalysis;
using Prism.Navigation;
using Prism.Services;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Services.StateManagers;

namespace ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.Base
{
    [SuppressMessage("ReSharper", "ConvertToAutoProperty")]
    public abstract class BookingBaseViewModel : ValdaDorViewModelBase, IObserver<TimeSpan>
    {
        private string _remainingTime;
        
        /// <summary>
        ///     Initializes a new instance of the <see cref="BookingBaseViewModel" /> class.
        /// </summary>
        /// <param name="navigationService">The navigation service.</param>
        /// <param name="pageDialogService">The page dialog service interface.</param>
        public BookingBaseViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
            : base(navigationService, pageDialogService)
        {
            // The subscription handle is not kept, so an instance stays subscribed for as long as
            // the stream holds it.
            BookingManager.Current.RemainingTimeHandler.Subscribe(this);
        }
        
        /// <summary>
        /// Sets the page title.
        /// </summary>
        /// <param name="pageTitle">The title.</param>
        public override void SetPageTitle(string pageTitle = "")
        {
            // A null title becomes an empty string, so bindings never receive null.
            PageTitle = String.IsNullOrEmpty(pageTitle) ? "" : pageTitle;
        }
        
        /// <summary>
        /// The remaining time until options expiry
        /// </summary>
        public string RemainingTime
        {
            get => _remainingTime;
            set => SetProperty(ref _remainingTime, value);
        }
        
        /// <inheritdoc />
        public void OnCompleted()
        {
            
        }
        
        /// <inheritdoc />
        public void OnError(Exception error)
        {
            
        }
        
        /// <inheritdoc />
        public void OnNext(TimeSpan value)
        {
            // Only minutes and seconds are shown, so 1:05:30 displays as "05:30"; a negative span
            // is formatted without a sign.
            RemainingTime = value.ToString("mm\\:ss");
        }
    }
}
