/*
 * Frees the native drawing resources of the render cursors. Each line is removed from the line
 * manager, destroyed and then deallocated. Each point buffer is returned to the global heap. All
 * fields are nulled so a second release does nothing. The cursor base class and the circle and
 * square cursors run the same sequence on their own fields.
 */
using System;
using System.Runtime.InteropServices;

namespace DortaLor
{
    /// <summary>
    /// The cursors' lines leave the line manager and their point buffers are freed; the fields
    /// are cleared so a second release does nothing.
    /// </summary>
    internal static unsafe class RenderCursorMemory
    {
        public static void FreeLine(ref rf.Line* line)
        {
            if (line != null)
            {
                // The order matters: the line leaves the manager before it is destroyed and its
                // 40-byte block is freed, so the manager never holds a freed line.
                LSFrameworkInstances.KillLine(LSFrameworkInstances.GetLineManager(), line);
                LSFrameworkInstances.LineDestructor(line);
                LSFrameworkInstances.Dealloc(line, 40u);
                // The ref parameter clears the caller's field itself, which makes a second call a
                // no-op.
                line = null;
            }
        }

        public static void FreePoints(ref void* points)
        {
            if (points != null)
            {
                // Buffers are released with Marshal.FreeHGlobal, so they belong to the global
                // heap.
                Marshal.FreeHGlobal((IntPtr)points);
                points = null;
            }
        }
    }

    public partial class RenderCursor
    {
        private unsafe void FreeResources()
        {
            RenderCursorMemory.FreeLine(ref m_CursorLine);
            RenderCursorMemory.FreeLine(ref m_CursorFill);
            RenderCursorMemory.FreeLine(ref m_CrossLine);
            // The local void* lets fields of any pointer type go through a ref void* parameter,
            // because ref needs an exact type. Since the helper clears only the local, each field
            // is nulled by hand afterwards.
            void* points = m_CursorPoints; RenderCursorMemory.FreePoints(ref points); m_CursorPoints = null;
            points = m_CursorFillPoints; RenderCursorMemory.FreePoints(ref points); m_CursorFillPoints = null;
            points = m_CrossPoints; RenderCursorMemory.FreePoints(ref points); m_CrossPoints = null;
            points = m_Position; RenderCursorMemory.FreePoints(ref points); m_Position = null;
        }
    }

    public partial class RenderCursorCircle
    {
        /// <summary>
        /// Same sequence as RenderCursor.FreeResources, on this class's own fields. Changes to one
        /// of these three methods must be made to all of them.
        /// </summary>
        private unsafe void ReleaseResources()
        {
            RenderCursorMemory.FreeLine(ref m_CursorLine);
            RenderCursorMemory.FreeLine(ref m_CursorFill);
            RenderCursorMemory.FreeLine(ref m_CrossLine);
            void* points = m_CursorPoints; RenderCursorMemory.FreePoints(ref points); m_CursorPoints = null;
            points = m_CursorFillPoints; RenderCursorMemory.FreePoints(ref points); m_CursorFillPoints = null;
            points = m_CrossPoints; RenderCursorMemory.FreePoints(ref points); m_CrossPoints = null;
            points = m_Position; RenderCursorMemory.FreePoints(ref points); m_Position = null;
        }
    }

    public partial class RenderCursorSquare
    {
        /// <summary>
        /// Same sequence as the circle's ReleaseResources, on the square cursor's fields.
        /// </summary>
        private unsafe void ReleaseResources()
        {
            RenderCursorMemory.FreeLine(ref m_CursorLine);
            RenderCursorMemory.FreeLine(ref m_CursorFill);
            RenderCursorMemory.FreeLine(ref m_CrossLine);
            void* points = m_CursorPoints; RenderCursorMemory.FreePoints(ref points); m_CursorPoints = null;
            points = m_CursorFillPoints; RenderCursorMemory.FreePoints(ref points); m_CursorFillPoints = null;
            points = m_CrossPoints; RenderCursorMemory.FreePoints(ref points); m_CrossPoints = null;
            points = m_Position; RenderCursorMemory.FreePoints(ref points); m_Position = null;
        }
    }
}
