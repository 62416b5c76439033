using System.Collections.Concurrent;
using System.Threading;

namespace BelraLor.Threading
{
    /// <summary>
    /// Custom dispatcher that is used to synchronize the main thread with the threads in the threadpool.
    /// </summary>
    public class Dispatcher
    {
        /// <summary>
        /// A queued blocking call; the caller waits on m_WaitHandle until Process has run the
        /// delegate.
        /// </summary>
        private class SyncDispatch
        {
            public System.Delegate m_Delegate;
            public object[] m_Args;
            public ManualResetEventSlim m_WaitHandle;

            public SyncDispatch(System.Delegate dele, object[] args)
            {
                m_Delegate = dele;
                m_Args = args;
                m_WaitHandle = new ManualResetEventSlim(false);
            }
        }

        private class AsyncDispatch
        {
            public System.Delegate m_Delegate;
            public object[] m_Args;

            public AsyncDispatch(System.Delegate dele, object[] args)
            {
                m_Delegate = dele;
                m_Args = args;
            }
        }

        private Thread m_MyThread;
        private ConcurrentQueue<SyncDispatch> m_SyncQueue;
        private ConcurrentQueue<AsyncDispatch> m_AsyncQueue;
        private bool m_IsProcessing;

        /// <summary>
        /// Constructor.
        /// </summary>
        public Dispatcher()
        {
            m_MyThread = Thread.CurrentThread;
            m_SyncQueue = new ConcurrentQueue<SyncDispatch>();
            m_AsyncQueue = new ConcurrentQueue<AsyncDispatch>();
            m_IsProcessing = false;
        }

        /// <summary>
        /// True when called from a thread other than the one that constructed this dispatcher.
        /// </summary>
        public bool NeedsDispatch { get { return m_MyThread != Thread.CurrentThread; } }

        public bool IsProcessing { get { return m_IsProcessing; } }

        /// <summary>
        /// Executes a methode with arguments on the dispatcher thread. The call is blocking until delegate execution has finished.
        /// </summary>
        /// <param name="dele">The deleagte to execute.</param>
        /// <param name="args">The arguments to the method.</param>
        public virtual void Invoke(System.Delegate dele, params object[] args)
        {
            // Calling Invoke on the dispatcher thread itself blocks forever, because that thread
            // would never reach Process.
            SyncDispatch dispatch = new SyncDispatch(dele, args);
            m_SyncQueue.Enqueue(dispatch);
            // The event is never disposed.
            dispatch.m_WaitHandle.Wait();
        }

        /// <summary>
        /// Executes a methode with arguments on the dispatcher thread. The call is non blocking.
        /// </summary>
        /// <param name="dele">The deleagte to execute.</param>
        /// <param name="args">The arguments to the method.</param>
        public virtual void InvokeAsync(System.Delegate dele, params object[] args)
        {
            AsyncDispatch dispatch = new AsyncDispatch(dele, args);
            m_AsyncQueue.Enqueue(dispatch);
        }

        /// <summary>
        /// Executes all dispatch calls that are currently in the queue.
        /// </summary>
        /// <param name="noAsyncInvokes">If true, queued asynchronous calls are not executed.</param>
        public virtual void Process(bool noAsyncInvokes)
        {
            // The flag stops a delegate that calls Process again from draining the sync queue
            // re-entrantly. It is not thread-safe, so Process is meant for the owning thread only.
            if (!m_IsProcessing)
            {
                m_IsProcessing = true;
                try
                {
                    //syncronouse invokes first
                    SyncDispatch syncDispatch;
                    while (m_SyncQueue.TryDequeue(out syncDispatch))
                    {
                        // If a delegate throws, the waiting caller is still released and
                        // m_IsProcessing is reset; the exception propagates out of Process.
                        try
                        {
                            syncDispatch.m_Delegate.DynamicInvoke(syncDispatch.m_Args);
                        }
                        finally
                        {
                            syncDispatch.m_WaitHandle.Set();
                        }
                    }
                }
                finally
                {
                    m_IsProcessing = false;
                }
            }

            if (!noAsyncInvokes)
            {
                AsyncDispatch asyncDispatch;
                // Async calls run only after the sync queue is drained, and even when a re-entrant
                // call skipped the sync part. Calls queued while draining run in the same pass.
                while (m_AsyncQueue.TryDequeue(out asyncDispatch))
                {
                    asyncDispatch.m_Delegate.DynamicInvoke(asyncDispatch.m_Args);
                }
            }
        }
    }
}
