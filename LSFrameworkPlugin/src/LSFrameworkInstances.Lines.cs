using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DortaLor
{
    /// <summary>
    /// The engine's line manager, which draws the lines added to it, and the global template
    /// manager.
    /// </summary>
    internal static unsafe partial class LSFrameworkInstances
    {
        private static rf.LineMan* s_LineManager;
        private static ls.GlobalTemplateManager* s_GlobalTemplateManager;
        private static readonly HashSet<IntPtr> s_DrawnLines = new HashSet<IntPtr>();

        internal static rf.LineMan* GetLineManager()
        {
            if (s_LineManager == null)
                s_LineManager = (rf.LineMan*)Marshal.AllocHGlobal(sizeof(rf.LineMan));
            return s_LineManager;
        }

        internal static ls.GlobalTemplateManager* GetGlobalTemplateManager()
        {
            if (s_GlobalTemplateManager == null)
                s_GlobalTemplateManager = (ls.GlobalTemplateManager*)Marshal.AllocHGlobal(sizeof(ls.GlobalTemplateManager));
            return s_GlobalTemplateManager;
        }

        /// <summary>
        /// Whether the line is drawn, that is added to the line manager and not killed since.
        /// </summary>
        internal static bool IsLineDrawn(rf.Line* line)
        {
            return s_DrawnLines.Contains((IntPtr)line);
        }

        internal static void AddLine(rf.LineMan* lineManager, rf.Line* line)
        {
            if (line != null)
                s_DrawnLines.Add((IntPtr)line);
        }

        internal static void KillLine(rf.LineMan* lineManager, rf.Line* line)
        {
            s_DrawnLines.Remove((IntPtr)line);
        }

        internal static void LineDestructor(rf.Line* line)
        {
            s_DrawnLines.Remove((IntPtr)line);
        }

        internal static void Dealloc(void* memory, uint size)
        {
            Marshal.FreeHGlobal((IntPtr)memory);
        }
    }
}
