using BelraLor.Threading;

namespace EoCPlugin {
    /// <summary>
    /// Wraps separate client and server dispatchers that are always processed together, client
    /// first.
    /// </summary>
    public class GameDispatcher {
        public bool NeedsDispatch {
            get {
                // Only the client queue is checked, so pending server work alone does not report a
                // need to dispatch.
                return m_ClientDisp.NeedsDispatch;
            }
        }

        /// <summary>
        /// Executes all queued method invocations.
        /// </summary>
        /// <param name="noAsyncInvokes">If set to <c>true</c>, asynchronous method invocations will be deferred again instead of executed.</param>
        public void Process(bool noAsyncInvokes) {
            // The client dispatcher's processing flag guards both queues, so a nested call made
            // while work is running returns without processing either queue.
            if (!m_ClientDisp.IsProcessing) {
                m_ClientDisp.Process(noAsyncInvokes);
                m_ServerDisp.Process(noAsyncInvokes);
            }
        }

        private readonly Dispatcher m_ClientDisp = new Dispatcher();
        private readonly Dispatcher m_ServerDisp = new Dispatcher();
    }
}
