// Stands in for Android's main thread and its Looper/Handler: one UI thread with a SynchronizationContext.
// Activities, services, receivers, sensor events, Forms pages and async continuations run on it.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.Host
{
    public static class UiThread
    {
        static readonly object gate = new object();
        static readonly Queue<Action> queue = new Queue<Action>();
        static readonly List<Delayed> delayed = new List<Delayed>();
        static readonly ManualResetEventSlim quitEvent = new ManualResetEventSlim(false);
        static Thread thread;
        static LooperContext context;
        static bool quit;
        static bool running;
        static bool hadWork;
        static long seq;
        static long workCount;
        static DateTime lastActivity = DateTime.UtcNow;

        class Delayed
        {
            public DateTime Due;
            public long Seq;
            public Action Action;
        }

        /// <summary>Raised on the UI thread each time the queue drains after some work.</summary>
        public static event Action Idle;

        public static Thread Thread { get { EnsureStarted(); return thread; } }

        public static SynchronizationContext Context { get { EnsureStarted(); return context; } }

        public static bool IsCurrent => thread != null && Thread.CurrentThread == thread;

        public static bool HasQuit { get { lock (gate) return quit; } }

        public static long WorkCount { get { lock (gate) return workCount; } }

        /// <summary>Starts the looper (again, after a Quit). The first Post/Send starts it too.</summary>
        public static void Start()
        {
            lock (gate)
            {
                if (thread != null && !quit)
                    return;
                quit = false;
                queue.Clear();
                delayed.Clear();
                quitEvent.Reset();
                context = new LooperContext();
                thread = new Thread(Loop) { IsBackground = true, Name = "main" };
                thread.Start();
            }
        }

        static void EnsureStarted()
        {
            lock (gate)
            {
                if (thread != null)
                    return;
            }
            Start();
        }

        public static void Post(Action action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            EnsureStarted();
            lock (gate)
            {
                if (quit)
                    return;
                queue.Enqueue(action);
                Monitor.PulseAll(gate);
            }
        }

        public static void PostDelayed(Action action, TimeSpan delay)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            if (delay <= TimeSpan.Zero)
            {
                Post(action);
                return;
            }
            EnsureStarted();
            lock (gate)
            {
                if (quit)
                    return;
                // Due times come from the wall clock, so changing the system clock shifts them;
                // Android's Handler schedules delayed work by SystemClock.uptimeMillis, which such
                // a change leaves alone.
                var item = new Delayed { Due = DateTime.UtcNow + delay, Seq = seq++, Action = action };
                int i = delayed.FindIndex(d => d.Due > item.Due);
                delayed.Insert(i < 0 ? delayed.Count : i, item);
                Monitor.PulseAll(gate);
            }
        }

        public static void Send(Action action)
        {
            Send<object>(() => { action(); return null; });
        }

        public static T Send<T>(Func<T> func)
        {
            if (func == null)
                throw new ArgumentNullException(nameof(func));
            EnsureStarted();
            if (IsCurrent)
                return func();
            if (HasQuit)
                throw new InvalidOperationException("The main looper has quit.");

            T result = default(T);
            Exception error = null;
            using (var done = new ManualResetEventSlim(false))
            {
                lock (gate)
                {
                    queue.Enqueue(() =>
                    {
                        try { result = func(); }
                        catch (Exception ex) { error = ex; }
                        finally { done.Set(); }
                    });
                    Monitor.PulseAll(gate);
                }
                while (!done.Wait(100))
                {
                    if (HasQuit)
                        throw new InvalidOperationException("The main looper has quit.");
                }
            }
            if (error != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        /// <summary>
        /// Waits until the queue is empty (delayed items not yet due do not count) and nothing has run for
        /// <paramref name="quiet"/>. False on timeout. Not to be called on the UI thread.
        /// </summary>
        public static bool WaitIdle(TimeSpan quiet, TimeSpan timeout)
        {
            if (IsCurrent)
                throw new InvalidOperationException("WaitIdle cannot be called on the UI thread.");
            EnsureStarted();
            var end = DateTime.UtcNow + timeout;
            lock (gate)
            {
                while (true)
                {
                    var now = DateTime.UtcNow;
                    bool dueWork = queue.Count > 0 || running || (delayed.Count > 0 && delayed[0].Due <= now);
                    if (quit)
                        return true;
                    if (!dueWork && now - lastActivity >= quiet)
                        return true;
                    if (now >= end)
                        return false;
                    var wait = dueWork ? TimeSpan.FromMilliseconds(20) : quiet - (now - lastActivity);
                    if (wait > end - now)
                        wait = end - now;
                    if (wait < TimeSpan.FromMilliseconds(1))
                        wait = TimeSpan.FromMilliseconds(1);
                    Monitor.Wait(gate, wait);
                }
            }
        }

        /// <summary>
        /// Quitting is allowed here, and a later Start or Post brings up a fresh loop thread,
        /// whereas Android's main looper refuses to quit and throws IllegalStateException.
        /// </summary>
        public static void Quit()
        {
            lock (gate)
            {
                quit = true;
                Monitor.PulseAll(gate);
            }
            quitEvent.Set();
        }

        /// <summary>Blocks the calling thread until Quit().</summary>
        public static void RunUntilQuit()
        {
            EnsureStarted();
            quitEvent.Wait();
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            var me = Thread.CurrentThread;
            while (true)
            {
                Action next = null;
                bool drained = false;
                lock (gate)
                {
                    while (true)
                    {
                        if (quit || thread != me)
                            return;
                        var now = DateTime.UtcNow;
                        while (delayed.Count > 0 && delayed[0].Due <= now)
                        {
                            queue.Enqueue(delayed[0].Action);
                            delayed.RemoveAt(0);
                        }
                        if (queue.Count > 0)
                        {
                            next = queue.Dequeue();
                            running = true;
                            break;
                        }
                        if (hadWork)
                        {
                            hadWork = false;
                            drained = true;
                            break;
                        }
                        if (delayed.Count > 0)
                            Monitor.Wait(gate, Max(delayed[0].Due - now, TimeSpan.FromMilliseconds(1)));
                        else
                            Monitor.Wait(gate);
                    }
                }

                if (drained)
                {
                    var idle = Idle;
                    if (idle != null)
                        RunOne(() => idle());
                    lock (gate)
                        Monitor.PulseAll(gate);
                    continue;
                }

                RunOne(next);
                lock (gate)
                {
                    running = false;
                    hadWork = true;
                    workCount++;
                    lastActivity = DateTime.UtcNow;
                    Monitor.PulseAll(gate);
                }
            }
        }

        static TimeSpan Max(TimeSpan a, TimeSpan b) => a > b ? a : b;

        static void RunOne(Action action)
        {
            try
            {
                // An exception from the action is handed to AndroidHost.ReportCrash, and the loop
                // goes on with the next item; on Android, an exception left uncaught on the main
                // thread ends the process.
                action();
            }
            catch (Exception ex)
            {
                AndroidHost.ReportCrash(ex);
            }
        }

        sealed class LooperContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => UiThread.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => UiThread.Send(() => d(state));

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
