// Stand-in for the Android platform: the Android.OS types the app calls, and the UI thread (Looper)
// that runs the app's UI work one item at a time.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Android.OS
{
    /// <summary>
    /// Typed values by key, as saved instance state, intent extras and command arguments carry them.
    /// A missing key or a value of another type reads as the type's default.
    /// </summary>
    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void PutBoolean(string key, bool value) => this.Put(key, value);
        public bool GetBoolean(string key) => this.Get<bool>(key);
        public void PutString(string key, string value) => this.Put(key, value);
        public string GetString(string key) => this.Get<string>(key);
        public void PutInt(string key, int value) => this.Put(key, value);
        public int GetInt(string key) => this.Get<int>(key);
        public void PutFloat(string key, float value) => this.Put(key, value);
        public float GetFloat(string key) => this.Get<float>(key);

        internal void Put(string key, object value)
        {
            lock (this.values)
            {
                this.values[key] = value;
            }
        }

        internal T Get<T>(string key)
        {
            lock (this.values)
            {
                return this.values.TryGetValue(key, out var value) && value is T typed ? typed : default;
            }
        }
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21,
        M = 23,
        P = 28,
        Q = 29,
        Tiramisu = 33,
        UpsideDownCake = 34
    }

    /// <summary>
    /// The device's Android version: this stand-in acts as Android 14.
    /// </summary>
    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.UpsideDownCake;
            public static string Release => "14";
        }
    }

    public enum WakeLockFlags
    {
        Partial = 1
    }

    /// <summary>
    /// Receives the result of a media command; the app passes none.
    /// </summary>
    public class ResultReceiver : Java.Lang.Object
    {
    }

    /// <summary>
    /// The UI thread: one dedicated thread that runs posted work in order (delayed work when due).
    /// Awaits begun on it continue on it, and async void methods begun on it are counted until they
    /// end, so a host can wait until the app has nothing left to do there (WaitUntilIdle).
    /// </summary>
    public sealed class Looper
    {
        #region Fields

        private static readonly Lazy<Looper> MAIN = new Lazy<Looper>(() => new Looper());

        private readonly object gate = new object();
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private readonly List<(long due, Action work)> queue = new List<(long due, Action work)>();
        private readonly List<Exception> unhandled = new List<Exception>();
        private readonly System.Threading.Thread thread;
        private bool running;
        private int operations;
        private int backgroundWork;
        private long activity;

        #endregion

        #region Constructors

        private Looper()
        {
            this.thread = new System.Threading.Thread(this.Loop) { IsBackground = true, Name = "main" };
            this.Thread = Java.Lang.Thread.Of(this.thread);
            this.thread.Start();
        }

        #endregion

        #region Public Members

        public static Looper MainLooper => MAIN.Value;

        public Java.Lang.Thread Thread { get; }

        /// <summary>
        /// Host: waits until no UI work is queued, running or delayed, no async void method begun on
        /// the UI thread is still running and no player is preparing, and that has lasted for the
        /// quiet time (work the app runs on the thread pool shows only once it posts back here).
        /// An exception that escaped UI work since the last wait is thrown here, as a crash would
        /// end the app. Returns false if the timeout passed first.
        /// </summary>
        public bool WaitUntilIdle(TimeSpan timeout, int quietMilliseconds = 200)
        {
            var deadline = this.clock.ElapsedMilliseconds + (long)timeout.TotalMilliseconds;
            lock (this.gate)
            {
                while (true)
                {
                    this.ThrowUnhandled();
                    var mark = this.activity;
                    var now = this.clock.ElapsedMilliseconds;
                    if (!this.IsBusy)
                    {
                        var quietEnd = now + quietMilliseconds;
                        while (this.activity == mark && (now = this.clock.ElapsedMilliseconds) < quietEnd)
                        {
                            Monitor.Wait(this.gate, (int)(quietEnd - now));
                        }
                        if (this.activity == mark && !this.IsBusy)
                        {
                            this.ThrowUnhandled();
                            return true;
                        }
                    }
                    else if (now < deadline)
                    {
                        Monitor.Wait(this.gate, (int)(deadline - now));
                    }
                    if (this.clock.ElapsedMilliseconds >= deadline)
                    {
                        return false;
                    }
                }
            }
        }

        #endregion

        #region Internal Members

        internal bool IsCurrentThread => System.Threading.Thread.CurrentThread == this.thread;

        internal void Post(Action work, long delayMilliseconds = 0)
        {
            lock (this.gate)
            {
                var due = this.clock.ElapsedMilliseconds + delayMilliseconds;
                var index = this.queue.FindIndex(item => item.due > due);
                this.queue.Insert(index < 0 ? this.queue.Count : index, (due, work));
                this.Touch();
            }
        }

        /// <summary>
        /// Runs work on the UI thread and returns when it has run, with its exception if it threw.
        /// </summary>
        internal void Send(Action work)
        {
            if (this.IsCurrentThread)
            {
                work();
                return;
            }

            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                this.Post(() =>
                {
                    try
                    {
                        work();
                    }
                    catch (Exception ex)
                    {
                        error = ExceptionDispatchInfo.Capture(ex);
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
            error?.Throw();
        }

        /// <summary>
        /// Counts work the platform itself runs off the UI thread (a player preparing) as busy.
        /// </summary>
        internal void BeginBackgroundWork()
        {
            lock (this.gate)
            {
                this.backgroundWork++;
                this.Touch();
            }
        }

        internal void EndBackgroundWork()
        {
            lock (this.gate)
            {
                this.backgroundWork--;
                this.Touch();
            }
        }

        #endregion

        #region Private Members

        private bool IsBusy => this.running || this.queue.Count > 0 || this.operations > 0 || this.backgroundWork > 0;

        private void Touch()
        {
            this.activity++;
            Monitor.PulseAll(this.gate);
        }

        private void ThrowUnhandled()
        {
            if (this.unhandled.Count > 0)
            {
                var errors = this.unhandled.ToArray();
                this.unhandled.Clear();
                throw new AggregateException("Unhandled exception on the UI thread.", errors);
            }
        }

        private void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(this));
            while (true)
            {
                Action work;
                lock (this.gate)
                {
                    while (true)
                    {
                        if (this.queue.Count > 0)
                        {
                            var wait = this.queue[0].due - this.clock.ElapsedMilliseconds;
                            if (wait <= 0)
                            {
                                break;
                            }
                            Monitor.Wait(this.gate, (int)wait);
                        }
                        else
                        {
                            Monitor.Wait(this.gate);
                        }
                    }
                    work = this.queue[0].work;
                    this.queue.RemoveAt(0);
                    this.running = true;
                }

                try
                {
                    work();
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Unhandled exception on the UI thread: " + ex);
                    lock (this.gate)
                    {
                        this.unhandled.Add(ex);
                    }
                }
                finally
                {
                    lock (this.gate)
                    {
                        this.running = false;
                        this.Touch();
                    }
                }
            }
        }

        private void OperationStarted()
        {
            lock (this.gate)
            {
                this.operations++;
                this.Touch();
            }
        }

        private void OperationCompleted()
        {
            lock (this.gate)
            {
                this.operations--;
                this.Touch();
            }
        }

        #endregion

        #region Inner Classes

        /// <summary>
        /// Brings awaits begun on the UI thread back to it and counts its async void methods.
        /// </summary>
        private sealed class LooperSynchronizationContext : SynchronizationContext
        {
            private readonly Looper looper;

            public LooperSynchronizationContext(Looper looper)
            {
                this.looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state) => this.looper.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => this.looper.Send(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
            public override void OperationStarted() => this.looper.OperationStarted();
            public override void OperationCompleted() => this.looper.OperationCompleted();
        }

        #endregion
    }
}
