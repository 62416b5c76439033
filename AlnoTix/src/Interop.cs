/*
 * Copies managed strings into native heap buffers that native code can read, and builds assertion
 * text from native file and function names. Each converter allocates its buffer in the
 * constructor, hands out the raw pointer through its getter, and frees the buffer in Dispose. The
 * pointer must therefore not be used after Dispose, and the converter must stay undisposed for as
 * long as native code reads the pointer.
 */
namespace AlnoTix
{
    using System;
    using System.Diagnostics;
    using System.Runtime.InteropServices;

    public class MStringConverter : IDisposable
    {
        private unsafe sbyte* m_UnmanagedString;

        /// <summary>
        /// Copies the string into a native ANSI buffer that lives until Dispose.
        /// </summary>
        public unsafe MStringConverter(string value)
        {
            // A null input is copied as the empty string, so the pointer is not null before
            // Dispose.
            m_UnmanagedString = (sbyte*)Marshal.StringToHGlobalAnsi(value ?? string.Empty);
        }

        public unsafe sbyte* GetChar()
        {
            return m_UnmanagedString;
        }

        #region IDisposable Members

        private void __Dispose() => this.BitWiseDispose();

        private unsafe void BitWiseDispose()
        {
            // The pointer is cleared after freeing, so this check makes a second Dispose a no-op.
            // GetChar returns null from then on.
            if (this.m_UnmanagedString != null)
            {
                IntPtr block = new IntPtr(this.m_UnmanagedString);
                Marshal.FreeHGlobal(block);

                this.m_UnmanagedString = null;
            }
        }

        /// <summary>
        /// Both branches end in BitWiseDispose, so the buffer is freed the same way whatever the
        /// flag.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.__Dispose();
            }
            else
            {
                this.BitWiseDispose();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }

    public class MWStringConverter : IDisposable
    {
        private unsafe char* m_UnmanagedString;

        /// <summary>
        /// Copies the string into a native wide buffer that lives until Dispose.
        /// </summary>
        public unsafe MWStringConverter(string value)
        {
            // A null input becomes the empty string here too. The buffer holds UTF-16 characters
            // followed by a null terminator.
            m_UnmanagedString = (char*)Marshal.StringToHGlobalUni(value ?? string.Empty);
        }

        /// <summary>
        /// With normalizePath the path separators are made backslashes, as the engine's file
        /// functions expect.
        /// </summary>
        public MWStringConverter(string value, bool normalizePath)
            : this(normalizePath && value != null ? value.Replace('/', '\\') : value)
        {
        }

        /// <summary>
        /// Valid only until Dispose, after which it returns null.
        /// </summary>
        public unsafe char* GetWChar()
        {
            return m_UnmanagedString;
        }
        #region IDisposable Members

        private void __Dispose() => this.BitWiseDispose();

        private unsafe void BitWiseDispose()
        {
            if (this.m_UnmanagedString != null)
            {
                IntPtr block = new IntPtr(this.m_UnmanagedString);
                Marshal.FreeHGlobal(block);

                this.m_UnmanagedString = null;
            }
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.__Dispose();
            }
            else
            {
                this.BitWiseDispose();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }

    public class ManagedAssert
    {
        private string m_Description = "";
        private string m_ExtraInfo = "";

        public ManagedAssert()
        {
        }

        /// <summary>
        /// Debug.Assert is compiled only when DEBUG is defined, so in other builds ShowAssert does
        /// nothing.
        /// </summary>
        public void ShowAssert() => Debug.Assert(false, this.m_Description, this.m_ExtraInfo);

        public unsafe void SetExtraInfo(sbyte* file, int line, sbyte* func)
        {
            string[] textArray1 = new[] {
                "File: ", new string(file), "\r\nFunction: ", new string(func), "\r\nLine: ",
                line.ToString()
            };
            this.m_ExtraInfo = string.Concat(textArray1);
        }
    }
}
