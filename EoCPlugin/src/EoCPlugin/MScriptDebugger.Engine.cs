using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ls;

namespace EoCPlugin
{
    /// <summary>
    /// The debugger state that the game's script debugger keeps: its context flags, step type,
    /// the object being debugged, the messages of the scripts, the breakpoints per object, script
    /// and line, and the parameter values the game last reported per object.
    /// </summary>
    public partial class MScriptDebugger
    {
        private EScriptDebugContextFlags m_DebugContext;

        private EScriptDebugStepType m_StepType;

        private ObjectHandle m_CurrentDebugObject;

        private ObjectHandle m_DebugHelperObject;

        private readonly Dictionary<Tuple<ulong, string, int>, IntPtr> m_Breakpoints = new Dictionary<Tuple<ulong, string, int>, IntPtr>();

        private readonly Dictionary<ulong, IntPtr> m_DebugData = new Dictionary<ulong, IntPtr>();

        private bool HasScriptDebugContext(EScriptDebugContextFlags flags)
        {
            return (m_DebugContext & flags) == flags;
        }

        private void SetScriptDebugContext(EScriptDebugContextFlags flags)
        {
            m_DebugContext |= flags;
        }

        private void RemoveScriptDebugContext(EScriptDebugContextFlags flags)
        {
            m_DebugContext &= ~flags;
        }

        private unsafe void GetCurrentDebugObject(ObjectHandle* handle)
        {
            *handle = m_CurrentDebugObject;
        }

        private unsafe void GetDebugHelperObject(ObjectHandle* handle)
        {
            *handle = m_DebugHelperObject;
        }

        private EScriptDebugStepType GetScriptDebugStepType()
        {
            return m_StepType;
        }

        private void SetScriptDebugStepType(EScriptDebugStepType stepType)
        {
            m_StepType = stepType;
        }

        private void RequestScriptDebugBreak()
        {
            if (m_IsDebugging)
            {
                SetScriptDebugContext(EScriptDebugContextFlags.DebuggerPaused);
            }
        }

        private void ContinueScriptDebugger()
        {
            RemoveScriptDebugContext(EScriptDebugContextFlags.DebuggerPaused | EScriptDebugContextFlags.DebuggerStepping);
        }

        private void StepScriptDebugger()
        {
            RemoveScriptDebugContext(EScriptDebugContextFlags.DebuggerPaused);
            SetScriptDebugContext(EScriptDebugContextFlags.DebuggerStepping);
        }

        private void CancelScriptDebugStep()
        {
            RemoveScriptDebugContext(EScriptDebugContextFlags.DebuggerStepping);
        }

        private int CountScriptDebugMessages(EScriptDebugMessageType type)
        {
            int count = 0;
            foreach (List<ScriptDebugMessage> messages in m_ScriptDebugMessages.Values)
            {
                count += messages.FindAll(m => m.messageType == type).Count;
            }
            return count;
        }

        private void ClearScriptDebugMessages()
        {
            m_ScriptDebugMessages.Clear();
        }

        /// <summary>
        /// The scripts that the running game has loaded; none while no game runs.
        /// </summary>
        private unsafe FixedString* GetLoadedScripts()
        {
            return null;
        }
    
        public unsafe ScriptBreakpoint* GetBreakpoint(ulong objectHandle, string scriptSource, int line)
        {
            IntPtr breakpoint;
            return m_Breakpoints.TryGetValue(Tuple.Create(objectHandle, scriptSource, line), out breakpoint) ? (ScriptBreakpoint*)breakpoint : null;
        }

        /// <summary>
        /// Adds an enabled breakpoint without conditions at the line, or removes the one there.
        /// </summary>
        public unsafe void ToggleBreakpoint(ulong objectHandle, string scriptSource, int line)
        {
            var key = Tuple.Create(objectHandle, scriptSource, line);
            if (m_Breakpoints.ContainsKey(key))
            {
                RemoveBreakpoints(k => k.Equals(key));
                return;
            }
            ScriptBreakpoint* breakpoint = (ScriptBreakpoint*)Marshal.AllocHGlobal(sizeof(ScriptBreakpoint));
            *breakpoint = new ScriptBreakpoint { IsEnabled = 1 };
            m_Breakpoints[key] = (IntPtr)breakpoint;
        }

        /// <summary>The lines of the script's breakpoints on the object, with whether each is enabled.</summary>
        public unsafe Dictionary<int, bool> GetBreakpoints(ulong objectHandle, string scriptSource)
        {
            var lines = new Dictionary<int, bool>();
            foreach (KeyValuePair<Tuple<ulong, string, int>, IntPtr> breakpoint in m_Breakpoints)
            {
                if (breakpoint.Key.Item1 == objectHandle && breakpoint.Key.Item2 == scriptSource)
                {
                    lines[breakpoint.Key.Item3] = ((ScriptBreakpoint*)breakpoint.Value)->IsEnabled != 0;
                }
            }
            return lines;
        }

        /// <summary>Replaces the conditions of the breakpoint.</summary>
        public unsafe void SetBreakpointConditions(ScriptBreakpoint* breakpoint, List<ScriptBreakpointCondition> conditions)
        {
            Marshal.FreeHGlobal((IntPtr)breakpoint->Conditions);
            breakpoint->Conditions = (ScriptBreakpointCondition*)Marshal.AllocHGlobal(sizeof(ScriptBreakpointCondition) * Math.Max(1, conditions.Count));
            breakpoint->ConditionCount = conditions.Count;
            for (int i = 0; i < conditions.Count; ++i)
            {
                breakpoint->Conditions[i] = conditions[i];
            }
        }

        public void RemoveBreakpoints(ulong objectHandle)
        {
            RemoveBreakpoints(k => k.Item1 == objectHandle);
        }

        public void RemoveBreakpoints(ulong objectHandle, string scriptSource)
        {
            RemoveBreakpoints(k => k.Item1 == objectHandle && k.Item2 == scriptSource);
        }

        private unsafe void RemoveBreakpoints(Predicate<Tuple<ulong, string, int>> match)
        {
            foreach (Tuple<ulong, string, int> key in new List<Tuple<ulong, string, int>>(m_Breakpoints.Keys))
            {
                if (match(key))
                {
                    Marshal.FreeHGlobal((IntPtr)((ScriptBreakpoint*)m_Breakpoints[key])->Conditions);
                    Marshal.FreeHGlobal(m_Breakpoints[key]);
                    m_Breakpoints.Remove(key);
                }
            }
        }

        /// <summary>
        /// Hands the breakpoints of an object over to its new handle, as when the game recreates
        /// the object.
        /// </summary>
        public void MoveBreakpoints(ulong oldObjectHandle, ulong newObjectHandle)
        {
            foreach (Tuple<ulong, string, int> key in new List<Tuple<ulong, string, int>>(m_Breakpoints.Keys))
            {
                if (key.Item1 == oldObjectHandle)
                {
                    m_Breakpoints[Tuple.Create(newObjectHandle, key.Item2, key.Item3)] = m_Breakpoints[key];
                    m_Breakpoints.Remove(key);
                }
            }
        }

        /// <summary>The parameter values the game last reported for the object; null when none.</summary>
        public unsafe ScriptDebugData* GetDebugData(ulong objectHandle)
        {
            IntPtr debugData;
            return m_DebugData.TryGetValue(objectHandle, out debugData) ? (ScriptDebugData*)debugData : null;
        }

        /// <summary>
        /// The game's report of a script message (an error, warning or output line of a script): it
        /// is kept with the script's messages and written to the output panel.
        /// </summary>
        public void OnScriptDebugMessage(string scriptName, ScriptDebugMessage message)
        {
            if (!m_ScriptDebugMessages.ContainsKey(scriptName))
            {
                m_ScriptDebugMessages[scriptName] = new List<ScriptDebugMessage>();
            }
            m_ScriptDebugMessages[scriptName].Add(message);
            MScriptManager.ScriptEditor.AddDebugOutput(scriptName + "(" + message.lineNumber + "): " + message.messageType + ": " + message.description);
        }

        /// <summary>
        /// The game's report that a script of an object stopped at a line (a breakpoint or a step),
        /// with the object's parameter values: the debugger pauses, the editor shows the line and
        /// the values, and the game waits until Continue or Step.
        /// </summary>
        public unsafe void OnScriptBreak(ulong objectHandle, string objectName, string scriptSource, int line, ScriptDebugData* debugData)
        {
            if (!m_IsDebugging)
            {
                return;
            }
            m_CurrentDebugObject.Handle = objectHandle;
            m_DebugData[objectHandle] = (IntPtr)debugData;
            SetScriptDebugContext(EScriptDebugContextFlags.DebuggerPaused);
            MScriptManager.ScriptEditor.OnScriptBreak(objectName, objectHandle, scriptSource, line, debugData);
            OnScriptBreak();
        }
    }
}
