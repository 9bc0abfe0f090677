/*
 * Contract for a worker that runs an action on a repeating interval and can be stopped, resumed
 * and queried.
 */
using System;

namespace ValdaDor.Mobile.Platform.Services.BackgroundProcessing
{
    public interface IAsyncBackgroundWorker
    {
        void Initialize(double intervalHours);
        void Stop();
        void Resume();
        bool IsRunning();

        void ExecuteTask(Action action);
        void Execute(Action action = null);
    }
}
