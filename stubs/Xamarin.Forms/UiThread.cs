// Stand-in for the phone's main (UI) thread. UiThread.Run does one action as the phone would: on one thread,
// and returns only when the async handlers it started (the pages' async void methods) have finished, their
// awaits coming back on that thread. An exception that escapes a handler comes out of Run.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Xamarin.Forms
{
    public static class UiThread
    {
        public static void Run(Action action)
        {
            var loop = new Loop();
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(loop);
            try
            {
                loop.Post(_ => action(), null);
                loop.RunUntilIdle();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        sealed class Loop : SynchronizationContext
        {
            readonly BlockingCollection<(SendOrPostCallback, object)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
            int running;

            public override void Post(SendOrPostCallback work, object state) => queue.Add((work, state));
            public override void OperationStarted() => Interlocked.Increment(ref running);

            public override void OperationCompleted()
            {
                Interlocked.Decrement(ref running);
                queue.Add((_ => { }, null));
            }

            public override SynchronizationContext CreateCopy() => this;

            public void RunUntilIdle()
            {
                do
                {
                    var (work, state) = queue.Take();
                    work(state);
                }
                while (Volatile.Read(ref running) > 0 || queue.Count > 0);
            }
        }
    }
}
