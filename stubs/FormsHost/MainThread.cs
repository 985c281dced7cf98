// Stand-in for the phone's main (UI) thread: one thread that runs, in order, what is posted to it,
// as the synchronization context of the app's code.
using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace FormsHost
{
    public class MainThread : SynchronizationContext
    {
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private readonly Thread thread;

        public MainThread()
        {
            thread = new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (var action in queue.GetConsumingEnumerable())
                    action();
            }) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback callback, object state) => queue.Add(() => callback(state));

        /// <summary>
        /// Runs the callback on the main thread and waits for it; its exception is thrown here.
        /// </summary>
        public override void Send(SendOrPostCallback callback, object state)
        {
            if (IsCurrent)
            {
                callback(state);
                return;
            }

            using var done = new ManualResetEventSlim();
            ExceptionDispatchInfo error = null;
            queue.Add(() =>
            {
                try { callback(state); }
                catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                finally { done.Set(); }
            });
            done.Wait();
            error?.Throw();
        }
    }
}
