/*
 * Wraps a parameterless delegate as a native function pointer meant to run it once. The
 * constructor holds both the caller's delegate and an internal wrapper with GCHandles, then takes
 * the wrapper's marshalled pointer, which Get hands out. Calling that pointer runs the delegate,
 * clears the stored pointer and frees both handles. Dispose frees the handles as well, warning
 * first if the pointer is still set.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace AlnoTix
{
    public class ConvertToFunctionPtr : IDisposable
    {
        private delegate void ManagedFunction();

        private Delegate m_ManagedFunction;
        /// <summary>
        /// The pointer comes from this wrapper rather than the caller's delegate, so the handles
        /// can be freed after the first call.
        /// </summary>
        private ManagedFunction m_InternalManagedFunction;
        private GCHandle m_GCHandle;
        private GCHandle m_GCHendleInternal;
        private unsafe delegate*<void> m_FunctionPtr;

        public unsafe ConvertToFunctionPtr(Delegate del)
        {
            m_ManagedFunction = del;
            m_InternalManagedFunction = InternalManagedFunction;
            m_GCHandle = GCHandle.Alloc(m_ManagedFunction);
            m_GCHendleInternal = GCHandle.Alloc(m_InternalManagedFunction);
            // The marshalled pointer stays usable only while the wrapper delegate is kept alive,
            // which the handle allocated just above ensures.
            IntPtr pointerForDelegate = Marshal.GetFunctionPointerForDelegate(m_InternalManagedFunction);
            m_FunctionPtr = (delegate*<void>)pointerForDelegate.ToPointer();
        }

        private unsafe void Destroy()
        {
            // A non-null pointer here means the wrapper never reached its own cleanup.
            if (m_FunctionPtr != null)
            {
                MessageBox.Show("Destroying ConvertToFunctionPtr, but m_FunctionPtr is not nullptr!");
            }
            m_FunctionPtr = null;
            if (m_GCHandle.IsAllocated)
            {
                m_GCHandle.Free();
            }
            if (m_GCHendleInternal.IsAllocated)
            {
                m_GCHendleInternal.Free();
            }
        }

        public unsafe delegate*<void> Get()
        {
            return m_FunctionPtr;
        }

        private unsafe void InternalManagedFunction()
        {
            try
            {
                if ((object)m_ManagedFunction != null)
                {
                    object[] args = new object[0];
                    // An empty argument array means the wrapped delegate must take no parameters.
                    // A delegate with parameters throws here, and the catch below reports it.
                    m_ManagedFunction.DynamicInvoke(args);
                }
                else
                {
                    MessageBox.Show("m_ManagedFunction should not be nullptr!");
                }
                // Clearing the pointer lets a later Destroy skip its warning. From here on, Get
                // returns null.
                m_FunctionPtr = null;
                if (m_GCHandle.IsAllocated)
                {
                    m_GCHandle.Free();
                }
                if (m_GCHendleInternal.IsAllocated)
                {
                    m_GCHendleInternal.Free();
                }
            }
            catch (Exception ex)
            {
                ToolFramework.Instance.MessageService.PostErrorMessage(ex.Message);
            }
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                Destroy();
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
