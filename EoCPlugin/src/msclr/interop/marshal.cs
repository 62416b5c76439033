/*
 * Marshalling context types: marshal_context keeps a list of clean-up nodes, and its Dispose()
 * disposes each node that implements IDisposable and passes over the rest.
 */
using System;
using System.Collections.Generic;

namespace msclr.interop
{
    internal class context_node_base
    {
        public static bool _Needs_Context = true;
    }

    internal class marshal_context : IDisposable
    {
        public class context_node_trivial
        {
        }

        public class context_node_trivial_with_cleanup
        {
        }

        // Any node that needs a clean-up needs to add itself to the clean-up-list list
        internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

        private void CleanUpNodes()
        {
            // Nodes are disposed in the order they were added, and the list is not emptied
            // afterwards, so calling Dispose again disposes them again.
            foreach (object node in _clean_up_list)
            {
                IDisposable disposableNode = node as IDisposable;
                if (disposableNode != null)
                    disposableNode.Dispose();
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // With disposing false, nothing is released.
            if (disposing)
            {  // called from dispose, dispose all nodes
                CleanUpNodes();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
