using System.Collections.Generic;
using ls;

namespace EoCPlugin
{
    /// <summary>
    /// The debugger state that the game's script debugger keeps: its context flags, step type,
    /// the object being debugged and the messages of the scripts.
    /// </summary>
    public partial class MScriptDebugger
    {
        private EScriptDebugContextFlags m_DebugContext;

        private EScriptDebugStepType m_StepType;

        private ObjectHandle m_CurrentDebugObject;

        private ObjectHandle m_DebugHelperObject;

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
    }
}
