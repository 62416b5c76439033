#pragma warning disable 0436
using System;
using System.Runtime.CompilerServices;

namespace CrtImplementationDetails
{
    // Singleton that registers for domain unload and process exit events.
    internal class ModuleUninitializer : System.Collections.Stack
    {
        // Lock manipulation of the handlers stack.
        private static Object @lock = new Object();

        // Singleton instance that registers for notification of domain unloads and process exit.
        internal static ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

        // Add an uninitialization handler.
        [System.Security.SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool hasLock = false;

            // Makes the lock, push and release run inside a constrained region so Monitor.Exit
            // cannot be skipped by a late failure.
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
                // The ref flag records whether the lock was taken, so the finally block releases
                // it only if it was.
                System.Threading.Monitor.Enter(@lock, ref hasLock);

                // Prepares the handler ahead of time so calling it during shutdown needs no
                // further compilation.
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            }
            finally
            {
                if (hasLock)
                    System.Threading.Monitor.Exit(@lock);
            }
        }

        /// <summary>
        /// Empty static constructor keeps the type from being marked beforefieldinit, so the
        /// singleton is created on first use of the type.
        /// </summary>
        [System.Security.SecurityCritical]
        static ModuleUninitializer()
        {
        }

        [System.Security.SecuritySafeCritical]
        private ModuleUninitializer()
        {
            // Domain unload and process exit are treated identically - call all the uninitializer delegates.
            EventHandler eventHandler = new EventHandler(SingletonDomainUnload);

            // The same handler is attached to both events, so registered handlers may run twice in
            // one shutdown.
            AppDomain.CurrentDomain.DomainUnload += eventHandler;
            AppDomain.CurrentDomain.ProcessExit += eventHandler;
        }

        // Loop through all the registered uninitialization handlers, and call them.
        [System.Runtime.ConstrainedExecution.PrePrepareMethod()]
        [System.Security.SecurityCritical]
        private void SingletonDomainUnload(Object source, EventArgs arguments)
        {
            bool hasLock = false;

            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
                System.Threading.Monitor.Enter(@lock, ref hasLock);

                // The stack is enumerated from the top, so handlers run in reverse order of
                // registration.
                foreach (EventHandler handler in this)
                    handler(source, arguments);
            }
            finally
            {
                if (hasLock)
                    System.Threading.Monitor.Exit(@lock);
            }
        }
    }
}
#pragma warning restore 0436
