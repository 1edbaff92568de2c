// The device runtime of the Android stand-in: the one UI thread. Its SynchronizationContext runs
// posted work in order and counts running operations (async void, BackgroundWorker), so the device can
// tell when it is idle: queue empty, nothing running.
using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Android.Stub
{
    sealed class UiLoop : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;
        readonly Action<Exception> crash;
        int queued, operations;

        public UiLoop(Action<Exception> crash)
        {
            this.crash = crash;
            thread = new Thread(Run) { IsBackground = true, Name = "ui" };
            thread.Start();
        }

        public bool OnUiThread => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (OnUiThread) d(state);
            else Invoke(() => d(state));
        }

        public override SynchronizationContext CreateCopy() => this;
        public override void OperationStarted() => Interlocked.Increment(ref operations);
        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        public void Enqueue(Action action)
        {
            if (queue.IsAddingCompleted) return;
            Interlocked.Increment(ref queued);
            try { queue.Add(action); }
            catch (InvalidOperationException) { Interlocked.Decrement(ref queued); }
        }

        // Runs the action on the UI thread and waits for it. A DeviceException (a command that
        // can't be done) goes back to the caller; anything else the app throws is a crash.
        public void Invoke(Action action)
        {
            ExceptionDispatchInfo refused = null;
            using (var done = new ManualResetEventSlim())
            {
                Enqueue(() =>
                {
                    try { action(); }
                    catch (DeviceException e) { refused = ExceptionDispatchInfo.Capture(e); }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            refused?.Throw();
        }

        public bool WaitIdle(TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            int quiet = 0;
            while (DateTime.UtcNow < end)
            {
                quiet = Volatile.Read(ref queued) == 0 && Volatile.Read(ref operations) == 0 ? quiet + 1 : 0;
                if (quiet >= 3) return true;
                Thread.Sleep(10);
            }
            return false;
        }

        public void Stop() => queue.CompleteAdding();

        void Run()
        {
            SetSynchronizationContext(this);
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try { action(); }
                catch (Exception e) { crash(e); }
                finally { Interlocked.Decrement(ref queued); }
            }
        }
    }

    public sealed class DeviceException : Exception
    {
        public DeviceException(string message) : base(message) { }
    }
}
