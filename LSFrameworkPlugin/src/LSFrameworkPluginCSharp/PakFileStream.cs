/*
 * Declares an abstract read-only stream type for package files and a reader that opens a plain
 * file. The reader opens the file in its constructor and keeps the FileStream for its lifetime. A
 * failed open leaves the reader invalid instead of throwing, so callers check IsValid before
 * reading. Reading and seeking pass straight through to the file, while writing is refused.
 */
using System;
using System.IO;

namespace LSFrameworkPluginCSharp
{
    /// <summary>
    /// A stream over a file that may sit in a game package; PakFileStreamType names the class the
    /// tools open such files with.
    /// </summary>
    public abstract class IPakFileStream : Stream
    {
        /// <summary>
        /// Public and not readonly, so assigning another type here changes it for all code that
        /// reads this field.
        /// </summary>
        public static Type PakFileStreamType = typeof(MPakFileStreamReader);

        public abstract bool IsValid { get; }
    }

    /// <summary>
    /// Reads a file of the data folder; IsValid is false when it can't be opened.
    /// </summary>
    public class MPakFileStreamReader : IPakFileStream
    {
        private readonly FileStream m_Stream;

        /// <summary>
        /// FileNotFoundException and DirectoryNotFoundException derive from IOException, so missing
        /// files end up as invalid readers; other exceptions, such as ArgumentException for an
        /// empty path, still escape.
        /// </summary>
        public MPakFileStreamReader(string fileName)
        {
            try
            {
                m_Stream = File.OpenRead(fileName);
            }
            catch (IOException)
            {
                m_Stream = null;
            }
            catch (UnauthorizedAccessException)
            {
                m_Stream = null;
            }
        }

        public override bool IsValid
        {
            get { return m_Stream != null; }
        }

        /// <summary>
        /// Read and seek are reported only for an opened file, so Stream consumers that check these
        /// flags leave an invalid reader alone.
        /// </summary>
        public override bool CanRead { get { return m_Stream != null; } }
        public override bool CanSeek { get { return m_Stream != null; } }
        public override bool CanWrite { get { return false; } }
        /// <summary>
        /// Length, Position, Read and Seek use the file directly and so need IsValid to be true.
        /// </summary>
        public override long Length { get { return m_Stream.Length; } }

        public override long Position
        {
            get { return m_Stream.Position; }
            set { m_Stream.Position = value; }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return m_Stream.Read(buffer, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return m_Stream.Seek(offset, origin);
        }

        /// <summary>
        /// Nothing to flush, since nothing is ever written.
        /// </summary>
        public override void Flush()
        {
        }

        /// <summary>
        /// Both write operations throw, matching CanWrite being false.
        /// </summary>
        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Closes the file only when disposing and it was opened; the base call still runs, so the
        /// Stream itself ends up disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && m_Stream != null)
                m_Stream.Dispose();
            base.Dispose(disposing);
        }
    }
}
