/*
 * Runs a stored action over and over at a fixed interval given in hours. An Rx interval timer
 * starts a new thread for each run. Call Initialize and ExecuteTask before Execute, or no timer is
 * created. A tick is skipped while the worker is stopped or while the previous run's thread is
 * still recorded.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Joins;
using System.Reactive.Linq;
using System.Threading;

namespace ValdaDor.Mobile.Platform.Services.BackgroundProcessing
{
    public class AsyncBackgroundWorker : IAsyncBackgroundWorker
    {
        private Action _action;
        private bool _enabled = false;
        private TimeSpan _intervalTimeSpan;
        Thread _thread;

        // For Rx.Linq
        private CompositeDisposable Rx_Subscription;

        public AsyncBackgroundWorker() { }

        public void Initialize(double intervalHours)
        {
            // Fractional hours are allowed; for example, 0.5 gives a 30-minute interval.
            _intervalTimeSpan = TimeSpan.FromHours(intervalHours);
            Start();
        }

        public void Start()
        {
            _enabled = true;
        }

        public void ExecuteTask(Action action)
        {
            _action = action;

        }

        public void Execute(Action action = null)
        {
            SetDelay(action);
        }

          void SetDelay(Action action = null)
        {
            if (_thread == null)
            {
                // Returns without a timer when Execute comes before Initialize or ExecuteTask, or
                // after Stop; a later Execute call can still create it.
                if (!_enabled || _action == null)
                {
                    return;
                }

                // Calling Execute again replaces the existing timer instead of adding a second
                // one, so ticks do not double up.
                Rx_Subscription?.Dispose();
                Rx_Subscription = new CompositeDisposable
                {
                    Observable.Interval(_intervalTimeSpan)
                    .Timestamp()
                    .Subscribe(OnTimer)
                };

                _thread = null;
            }
        }

        private async void OnTimer(Timestamped<long> value)
        {
            // Stop does not dispose the timer, so ticks keep arriving and are ignored here until
            // Resume sets the flag again.
            if (!_enabled) return;

            if (_thread == null)
            {
                // A tick that arrives while the previous run's thread is still recorded is dropped
                // instead of starting another run.
                _thread = new Thread(StartDelayedProcess);
                _thread.Start();
            }
        }

        void StartDelayedProcess()
        {
            _action.Invoke();
            // Clearing the reference lets the next tick start a new run and makes IsRunning report
            // false.
            _thread = null;
        }

        public void Stop()
        {
            _enabled = false;
            _thread = null;
        }

        public void Resume()
        {
            _enabled = true;
        }

        public bool IsRunning()
        {
            return _thread != null;
        }
    }
}
