// Stands in for Android.OS.Looper and Android.OS.Handler of the Android SDK binding (Mono.Android).
// The headless host has one main looper, as a phone does: one thread that runs the work queued for
// it in turn, with a SynchronizationContext that queues the continuations of awaits started on it.
// Work that throws on it ends the process, as an unhandled exception on Android's main thread does.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Android.OS
{
    public sealed class Looper
    {
        private static readonly Lazy<Looper> Main = new Lazy<Looper>(() => new Looper("main"));

        [ThreadStatic]
        private static Looper _current;

        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly Thread _thread;

        private Looper(string name)
        {
            _thread = new Thread(Loop) { Name = name, IsBackground = true };
            _thread.Start();
        }

        /// <summary>The app's main (UI) thread's looper.</summary>
        public static Looper MainLooper => Main.Value;

        /// <summary>The looper of the calling thread, or null where it has none.</summary>
        public static Looper MyLooper() => _current;

        public bool IsCurrentThread => Thread.CurrentThread == _thread;

        internal void Enqueue(Action action) => _queue.Add(action);

        private void Loop()
        {
            _current = this;
            SynchronizationContext.SetSynchronizationContext(new LooperContext(this));
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                action();
            }
        }

        private sealed class LooperContext : SynchronizationContext
        {
            private readonly Looper _looper;

            public LooperContext(Looper looper)
            {
                _looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state) => _looper.Enqueue(() => d(state));

            public override SynchronizationContext CreateCopy() => this;
        }
    }

    /// <summary>Queues work on a looper's thread, now or after a delay.</summary>
    public class Handler
    {
        private readonly Looper _looper;

        public Handler(Looper looper)
        {
            _looper = looper ?? throw new ArgumentNullException(nameof(looper));
        }

        public bool Post(Action action)
        {
            _looper.Enqueue(action);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            Task.Delay(TimeSpan.FromMilliseconds(Math.Max(0, delayMillis))).ContinueWith(_ => _looper.Enqueue(action), TaskScheduler.Default);
            return true;
        }
    }
}
