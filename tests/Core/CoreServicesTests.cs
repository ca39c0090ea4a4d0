/*
 * xUnit tests of shared core services: DynamicCache expiry strategies, work requests on
 * GlobalThreadPool, the static MessagesLog and its event, and a handler's refresh timer. The pool
 * and the log are static and shared with the rest of the test run. For that reason the pool test
 * starts the pool only if it is not already running, and the log test removes its handler in a
 * finally block.
 */
using System;
using System.Threading;
using DraneVio;
using Xunit;

namespace DraneVio.Tests.Core
{
    public class CoreServicesTests
    {
        /// <summary>
        /// Capacity 10 holding nine entries, k0..k8 with values v0..v8, so one more Add reaches
        /// capacity. The test below expects that Add to leave 8 entries, ten minus two.
        /// </summary>
        private static DynamicCache<string> Filled(DynamicCacheExpiryStrategy strategy)
        {
            DynamicCache<string> cache = new DynamicCache<string>(10, strategy, 0.2f);
            for (int i = 0; i < 9; i++)
                cache.Add("k" + i, "v" + i);
            return cache;
        }

        [Theory]
        [InlineData(DynamicCacheExpiryStrategy.FIFO, "k0", "k8")]
        [InlineData(DynamicCacheExpiryStrategy.LIFO, "k8", "k0")]
        [InlineData(DynamicCacheExpiryStrategy.LRU, "k1", "k0")]
        [InlineData(DynamicCacheExpiryStrategy.MRU, "k0", "k1")]
        public void FullCacheExpiresByItsStrategy(DynamicCacheExpiryStrategy strategy, string expired, string kept)
        {
            DynamicCache<string> cache = Filled(strategy);
            // Reading k0 makes it the most recently used entry. That is why LRU drops k1 and keeps
            // k0, while MRU drops k0 and keeps k1. FIFO and LIFO go by insertion order only, so
            // the read does not matter for them.
            Assert.Equal("v0", cache["k0"]);
            cache.Add("new", "value");
            Assert.Equal(8, cache.Count);
            Assert.False(cache.ContainsKey(expired));
            Assert.True(cache.ContainsKey(kept));
        }

        [Fact]
        public void PostedRequestRunsOnThePoolAndAStartedOneCannotBeCancelled()
        {
            if (!GlobalThreadPool.IsStarted)
                GlobalThreadPool.Start();
            ManualResetEvent done = new ManualResetEvent(false);
            object seen = null;
            IWorkRequest request;
            GlobalThreadPool.PostRequest(delegate(object state, DateTime enqueued) { seen = state; done.Set(); }, "tile", out request);
            Assert.True(done.WaitOne(5000));
            Assert.Equal("tile", seen);
            // The request has already run when the wait returns, so Cancel is expected to return
            // false.
            Assert.False(request.Cancel());
        }

        [Fact]
        public void LogKeepsMessagesAndRaisesItsEvent()
        {
            string raised = null;
            MessageAddedEventHandler handler = delegate(object sender, MessageAddedEventArgs e) { raised = e.Message; };
            MessagesLog.MessageAdded += handler;
            try
            {
                // The exception wraps an inner one, and the logged text must contain both
                // messages; the event must carry that same text.
                MessagesLog.Add(new DraneVioException("outer", new InvalidOperationException("inner")));
                string last = MessagesLog.GetMessage(MessagesLog.Count - 1);
                Assert.Contains("outer", last);
                Assert.Contains("inner", last);
                Assert.Equal(last, raised);
            }
            finally
            {
                MessagesLog.MessageAdded -= handler;
            }
        }

        private class StoppedWhileRefreshing : DraneVio.Content.HandlerObject
        {
            /// <summary>
            /// Set from Refresh so the test can wait until the timer has fired once.
            /// </summary>
            public readonly ManualResetEvent Refreshed = new ManualResetEvent(false);
            public override DraneVio.Content.IData Data { get { return null; } }
            public override DraneVio.Content.ISource Source { get; set; }
            public override void Abort() { }
            public override void Refresh()
            {
                // Stops the timer from inside the refresh it triggered; the test checks that it
                // stays stopped.
                TimerStop();
                Refreshed.Set();
            }
        }

        [Fact]
        public void TimerStoppedDuringARefreshStaysStopped()
        {
            StoppedWhileRefreshing handler = new StoppedWhileRefreshing();
            handler.TimerInterval = 50;
            handler.TimerStart();
            Assert.True(handler.Refreshed.WaitOne(5000));
            // 200 ms is four 50 ms intervals, long enough for a timer restarted after Refresh to
            // show TimerOn again.
            Thread.Sleep(200);
            Assert.False(handler.TimerOn);
        }
    }
}
