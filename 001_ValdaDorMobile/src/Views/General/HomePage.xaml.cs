/*
 * Lets the user drag a bottom sheet (MyTripsBottomSheet) up and down on the home view with a pan
 * gesture. When the view model's TripLayoutPercentage changes, viewInitialPosition works out the
 * sheet's fully open offset from the page height and moves the sheet back to its resting offset of
 * zero. panGestureRecognizer_PanUpdated moves the sheet with the finger while a pan runs, held
 * between zero and that full offset, and snaps it to one end when the pan completes. The fields
 * below carry the snap state, the current offset and the direction flags from one pan event to the
 * next.
 */
using System;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.General;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.General
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ValdaDorPageBase<HomeViewModel>
    {
        #region Testing Variable

        public bool Testing { get; set; } = false;

        #endregion

        #region Private Varibles for drag gesture

        /// <summary>
        /// _currentPostionY is the upward offset the sheet had when the pan began, _yZeroPosition
        /// and _yFullPosition bound that offset, and _valueY keeps TotalY from the previous
        /// completed pan so direction can be judged against it.
        /// </summary>
        double _currentPostionY, _valueY, _y, _yFullPosition, _yZeroPosition;
        /// <summary>
        /// _up and _down hold the drag direction for the current pan, and _isTurnY marks that the
        /// drag has passed the 5-unit threshold; all three are cleared when a pan completes.
        /// </summary>
        bool _up, _down, _isTurnY, _isViewModelWatched;
        /// <summary>
        /// Snap state: 1 after viewInitialPosition, 2 once snapped fully up, 0 once snapped down.
        /// </summary>
        int _currentPsotion;
        #endregion

        #region Constructor
        public HomePage()
        {
            InitializeComponent();
        }
        #endregion


        #region Methods

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Positions depend on TripLayoutPercentage, so they are recomputed each time it
            // changes. The handler is added on the first appearance only.
            if (ViewModel != null && !_isViewModelWatched)
            {
                _isViewModelWatched = true;
                ViewModel.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == "TripLayoutPercentage")
                    {
                        viewInitialPosition();
                    }
                };
            }
        }
        private void viewInitialPosition()
        {
            var productPercentage = 0.77;//1 - are full 0.77 is full minus heading
            var deviceHeight = (Application.Current.MainPage.Height);
            // Example with a page height of 800 and TripLayoutPercentage 0.5: 800 - 800 * 0.6 =
            // 320, times 0.77 gives a full offset of 246.4.
            _yFullPosition = (deviceHeight - (deviceHeight * (1 - ViewModel.TripLayoutPercentage + 0.1))) * productPercentage;
            if (Device.RuntimePlatform == Device.iOS)
                _yFullPosition = (deviceHeight - (130 + (deviceHeight * (1 - ViewModel.TripLayoutPercentage)))) * productPercentage;
            _yZeroPosition = 0;
            _currentPsotion = 1;
            _currentPostionY = _yZeroPosition;
            // Offsets are stored as positive values and applied as negative TranslationY, so a
            // larger offset lifts the sheet higher.
            MyTripsBottomSheet.TranslateTo(MyTripsBottomSheet.X, -_yZeroPosition, 250, Easing.CubicIn);
        }


        void panGestureRecognizer_PanUpdated(System.Object sender, Xamarin.Forms.PanUpdatedEventArgs e)
        {
            switch (e.StatusType)
            {
                case GestureStatus.Running:

                    // Small movements under 5 units in either direction do not set a drag
                    // direction.
                    if (e.TotalY >= 5 || e.TotalY <= -5 && _isTurnY == false)
                    {
                        _isTurnY = true;
                    }

                    // Direction is measured against TotalY of the previous completed pan, not
                    // against zero; when the two are equal both flags are set and the upward
                    // branch below is the one taken.
                    if (_isTurnY == true)
                    {
                        //up                            
                        if (e.TotalY <= _valueY)
                        {
                            _up = true;
                        }

                        //down
                        if (e.TotalY >= _valueY)
                        {
                            _down = true;
                        }
                    }

                    if (_up == true)
                    {
                        // Android animates each step over 250 ms with easing, while other
                        // platforms use 20 ms so the sheet follows the finger closely.
                        if (Device.RuntimePlatform == Device.Android)
                        {
                            // Dragging up gives a negative TotalY, so the target offset grows;
                            // from 0 with TotalY -100 and a full offset of 246.4, the sheet moves
                            // to -100, and past 246.4 it stays at -246.4.
                            if (_yFullPosition < _currentPostionY + -1 * e.TotalY)
                            {
                                MyTripsBottomSheet.TranslateTo(MyTripsBottomSheet.X, -_yFullPosition, 250, Easing.CubicIn);
                            }
                            else
                            {
                                MyTripsBottomSheet.TranslateTo(MyTripsBottomSheet.X, -1 * (_currentPostionY + -1 * e.TotalY), 250, Easing.CubicIn);
                            }
                        }
                        else
                        {
                            if (_yFullPosition < _currentPostionY + -1 * e.TotalY)
                            {
                                MyTripsBottomSheet.TranslateTo(MyTripsBottomSheet.X, -_yFullPosition, 20, null);
                            }
                            else
                            {
                                MyTripsBottomSheet.TranslateTo(MyTripsBottomSheet.X, -1 * (_currentPostionY + -1 * e.TotalY), 20, Easing.CubicIn);
                            }

                        }


                    }
                    else if (_down == true)
                    {
                        if (Device.RuntimePlatform == Device.Android)
                        {
                            // Dragging down lowers the offset, and it is held at zero so the sheet
                            // cannot go below its resting place.
                            if (_yZeroPosition > _currentPostionY - e.TotalY)
                            {
                                MyTripsBottomSheet.TranslateTo(MyTripsBottomSheet.X, -_yZeroPosition, 250, Easing.CubicIn);
                            }
                            else
                            {
                                MyTripsBottomSheet.TranslateTo(MyTripsBottomSheet.X, -(_currentPostionY - e.TotalY), 250, Easing.CubicIn);
                            }
                        }
                        else
                        {
                            if (_yZeroPosition > _currentPostionY - e.TotalY)
                            {
                                MyTripsBottomSheet.TranslateTo(MyTripsBottomSheet.X, -_yZeroPosition, 20, Easing.CubicIn);
                            }
                            else
                            {
                                MyTripsBottomSheet.TranslateTo(MyTripsBottomSheet.X, -(_currentPostionY - e.TotalY), 20, Easing.CubicIn);
                            }
                        }
                    }
                    break;
                case GestureStatus.Completed:

                    // Kept as the reference for judging direction in the next pan.
                    _valueY = e.TotalY;
                    _y = MyTripsBottomSheet.TranslationY;
                    if (_up == true)
                    {
                        // An upward pan snaps to the full offset from state 1 or 0; in state 2
                        // nothing moves.
                        if (_currentPsotion == 1)
                        {
                            MyTripsBottomSheet.TranslateTo(MyTripsBottomSheet.X, -_yFullPosition, 250);
                            _currentPsotion = 2;
                            _currentPostionY = _yFullPosition;
                        }
                        else if (_currentPsotion == 0)
                        {
                            MyTripsBottomSheet.TranslateTo(MyTripsBottomSheet.X, -_yFullPosition, 250);
                            _currentPsotion = 2;
                            _currentPostionY = _yFullPosition;
                        }
                    }
                    if (_down == true)
                    {
                        // A downward pan snaps to zero from state 1 or 2; in state 0 nothing
                        // moves.
                        if (_currentPsotion == 1)
                        {
                            MyTripsBottomSheet.TranslateTo(MyTripsBottomSheet.X, -_yZeroPosition, 250);
                            _currentPsotion = 0;
                            _currentPostionY = _yZeroPosition;

                        }
                        else if (_currentPsotion == 2)
                        {
                            MyTripsBottomSheet.TranslateTo(MyTripsBottomSheet.X, -_yZeroPosition, 250);
                            _currentPsotion = 0;
                            _currentPostionY = _yZeroPosition;
                        }
                    }
                    _y = MyTripsBottomSheet.TranslationY;
                    // Clearing the flags makes the next pan find its direction again from scratch.
                    _up = false;
                    _down = false;
                    _isTurnY = false;
                    break;
            }

        }

        #endregion
    }
}
