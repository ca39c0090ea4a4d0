/*
 * Runs queued callbacks on eight background threads that share one queue; that queue object is
 * both the lock for starting the pool and the monitor the workers wait on. PostRequest enqueues a
 * request and wakes one worker, and each worker runs one request at a time. Requests posted before
 * Start stay queued until it is called. A request can be cancelled only until a worker begins it.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace DraneVio
{
    /// <summary>
    /// Process wide pool of worker threads that runs the work requests posted by the tile handlers.
    /// </summary>
    public static class GlobalThreadPool
    {
        private const int WorkerCount = 8;
        private static Queue<WorkRequest> queue = new Queue<WorkRequest>();
        private static bool isStarted;

        public static bool IsStarted
        {
            get { return isStarted; }
        }

        /// <summary>
        /// Starts the worker threads; a pool already started is left as it is.
        /// </summary>
        public static void Start()
        {
            // Locking the queue ensures concurrent Start calls create the workers only once.
            lock (queue)
            {
                if (isStarted)
                    return;
                for (int i = 0; i < WorkerCount; i++)
                {
                    Thread worker = new Thread(new ThreadStart(new ThreadPoolDelegate(Work)));
                    // Background threads do not keep the process alive when the program exits.
                    worker.IsBackground = true;
                    worker.Name = "GlobalThreadPool " + i;
                    worker.Start();
                }
                isStarted = true;
            }
        }

        /// <summary>
        /// Queues <paramref name="callback"/> to run with <paramref name="state"/> on a worker thread.
        /// </summary>
        public static void PostRequest(WorkRequestDelegate callback, object state, out IWorkRequest request)
        {
            WorkRequest workRequest = new WorkRequest(callback, state);
            request = workRequest;
            lock (queue)
            {
                queue.Enqueue(workRequest);
                // Pulse wakes a single waiting worker, which is enough for the one request just
                // added.
                Monitor.Pulse(queue);
            }
        }

        private static void Work()
        {
            while (true)
            {
                WorkRequest request;
                lock (queue)
                {
                    // A loop rather than a single Wait, because another worker may take the item
                    // before this one gets the lock back.
                    while (queue.Count == 0)
                        Monitor.Wait(queue);
                    request = queue.Dequeue();
                }
                // Runs outside the lock so other workers can dequeue while this callback executes.
                request.Run();
            }
        }

        private class WorkRequest : IWorkRequest
        {
            private WorkRequestDelegate callback;
            private object state;
            /// <summary>
            /// Set when the request is created and passed to the callback, so the callback can see
            /// when it was queued.
            /// </summary>
            private DateTime enqueueTime = DateTime.Now;
            private bool started;
            private bool cancelled;

            public WorkRequest(WorkRequestDelegate callback, object state)
            {
                this.callback = callback;
                this.state = state;
            }

            public void Run()
            {
                // Shares this lock with Cancel, so a request is either cancelled before it starts
                // or already started and no longer cancellable.
                lock (this)
                {
                    if (this.cancelled)
                        return;
                    this.started = true;
                }
                try
                {
                    this.callback(this.state, this.enqueueTime);
                }
                catch (Exception ex)
                {
                    // Catching here keeps the worker thread alive; the error goes only to the log.
                    MessagesLog.Add(ex);
                }
            }

            public bool Cancel()
            {
                lock (this)
                {
                    if (this.started)
                        return false;
                    this.cancelled = true;
                    return true;
                }
            }
        }
    }
}
