/*
 * Tracks whether script debugging is enabled, whether the game is running and whether a debug
 * session is live, and keeps these in step while reporting them to MScriptManager.ScriptEditor.
 * DebuggingEnabled and IsInGame each drive IsDebugging, and IsDebugging refuses true unless
 * debugging is enabled, so a session exists only when both are on. Other state, such as paused,
 * stepping or reloading, is read and written as context flags through helpers of this partial
 * class. OnScriptBreak holds its caller in a message-pumping wait while the paused flag stays set.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ls;
using AlnoTix;

namespace EoCPlugin
{
    public partial class MScriptDebugger
    {
        /// <summary>
        /// Set only through IsInGame, whose setter starts or stops the debug session to match.
        /// </summary>
        private bool m_IsInGame;

        private bool m_IsDebugging;

        private bool m_DebuggingEnabled;

        private string m_CurrentDebuggingScriptPanel;

        private List<string> m_ScriptFilesBuilding;

        /// <summary>
        /// Messages grouped by script name; GetScriptDebugMessages hands out this same dictionary
        /// and its lists, so callers see and can change the stored state.
        /// </summary>
        private Dictionary<string, List<ScriptDebugMessage>> m_ScriptDebugMessages;

        public bool DebuggingEnabled
        {
            get
            {
                return m_DebuggingEnabled;
            }
            // The field is written before IsDebugging is set because that setter ANDs its value
            // with m_DebuggingEnabled. Example: in game with debugging off, assigning true yields
            // a live session only because the field is already true when IsDebugging is set.
            set
            {
                m_DebuggingEnabled = value;
                // Disabling ends a live session; enabling starts one only while in game, otherwise
                // the session waits for IsInGame to become true.
                if (m_IsDebugging && !value)
                {
                    IsDebugging = false;
                }
                else if (m_IsInGame && value)
                {
                    IsDebugging = true;
                }

                // The EstablishDebugConnection flag follows the enabled state whether or not a
                // session started.
                if (m_DebuggingEnabled)
                {
                    SetScriptDebugContext(EScriptDebugContextFlags.EstablishDebugConnection);
                }
                else
                {
                    RemoveScriptDebugContext(EScriptDebugContextFlags.EstablishDebugConnection);
                }
            }
        }

        public bool IsDebugging
        {
            get => m_IsDebugging;
            set
            {
                // A request for true becomes false while debugging is disabled, and the masked
                // result, not the request, is passed to the script editor.
                value = (value && m_DebuggingEnabled);
                m_IsDebugging = value;
                MScriptManager.ScriptEditor.SetIsDebugging(value);
            }
        }

        public bool IsInGame
        {
            get { return m_IsInGame; }
            set
            {
                this.m_IsInGame = value;

                // Entering the game starts a session if debugging is enabled; leaving it ends any
                // live session. The editor receives the debugging change before the in-game
                // change.
                if (m_DebuggingEnabled && value)
                {
                    IsDebugging = true;
                }
                else if (m_IsDebugging && !value)
                {
                    IsDebugging = false;
                }
                
                MScriptManager.ScriptEditor.SetIsInGame(m_IsInGame);
            }
        }

        public bool IsPaused => HasScriptDebugContext(EScriptDebugContextFlags.DebuggerPaused);

        public bool IsStepping => HasScriptDebugContext(EScriptDebugContextFlags.DebuggerStepping);

        public bool IsDebuggingGameScript
        {
            get
            {
                return HasScriptDebugContext(EScriptDebugContextFlags.DebuggingGameScript);
            }
            set
            {
                if (value)
                {
                    SetScriptDebugContext(EScriptDebugContextFlags.DebuggingGameScript);
                }
                else
                {
                    RemoveScriptDebugContext(EScriptDebugContextFlags.DebuggingGameScript);
                }
            }
        }

        public bool IsDebuggingEvent => HasScriptDebugContext(EScriptDebugContextFlags.DebuggingEvent);

        public bool IsReloadingObjects => HasScriptDebugContext(EScriptDebugContextFlags.ReloadingObjects);

        public bool IsReloadingScripts => HasScriptDebugContext(EScriptDebugContextFlags.ReloadingScripts);

        public bool IsFollowingDebugHelper
        {
            get
            {
                return HasScriptDebugContext(EScriptDebugContextFlags.FollowingDebugHelper);
            }
            set
            {
                if (value)
                {
                    SetScriptDebugContext(EScriptDebugContextFlags.FollowingDebugHelper);
                }
                else
                {
                    RemoveScriptDebugContext(EScriptDebugContextFlags.FollowingDebugHelper);
                }
            }
        }

        public unsafe ObjectHandle CurrentDebugObject
        {
            // The handle is filled through a pointer to a local, which address-of allows only for
            // an unmanaged type, and the filled value is returned as a copy.
            get { var r = new ObjectHandle(); GetCurrentDebugObject(&r); return r; }
        }

        public unsafe ObjectHandle DebugHelperObject
        {
            get { var r = new ObjectHandle(); GetDebugHelperObject(&r); return r; }
        }

        public EScriptDebugStepType ScriptDebugStepType
        {
            get
            {
                return GetScriptDebugStepType();
            }
            set
            {
                SetScriptDebugStepType(value);
            }
        }

        public MScriptDebugger()
        {
            this.m_IsInGame = false;
            this.m_IsDebugging = false;
            this.m_DebuggingEnabled = false;
            this.m_CurrentDebuggingScriptPanel = "";
            this.m_ScriptFilesBuilding = new List<string>();
            this.m_ScriptDebugMessages = new Dictionary<string, List<ScriptDebugMessage>>();
        }

        public void RequestBreak()
        {
            RequestScriptDebugBreak();
        }

        public void Continue()
        {
            ContinueScriptDebugger();
        }

        public void Step()
        {
            StepScriptDebugger();
        }

        public void StopStep()
        {
            CancelScriptDebugStep();
        }

        /// <summary>
        /// Blocks the caller while the debugger is paused, calling Application.DoEvents so the
        /// window keeps handling messages; the wait ends only when the DebuggerPaused flag is
        /// cleared. Game UI stays disabled for the wait and is re-enabled even if the debugger was
        /// not paused on entry.
        /// </summary>
        public void OnScriptBreak()
        {
            ToolBarService toolBar = ToolFramework.Instance.ServiceManagerInstance.GetService<ToolBarService>();
            toolBar.DisableGameUI();
            if (HasScriptDebugContext(EScriptDebugContextFlags.DebuggerPaused))
            {
                while (HasScriptDebugContext(EScriptDebugContextFlags.DebuggerPaused))
                {
                    Application.DoEvents();
                }
            }
            toolBar.EnableGameUI();
        }

        /// <summary>
        /// Returns null, not an empty list, for a script name with no entry.
        /// </summary>
        public List<ScriptDebugMessage> GetScriptDebugMessages(string scriptName)
        {
            if (m_ScriptDebugMessages.ContainsKey(scriptName))
            {
                return m_ScriptDebugMessages[scriptName];
            }
            return null;
        }

        public Dictionary<string, List<ScriptDebugMessage>> GetScriptDebugMessages()
        {
            return m_ScriptDebugMessages;
        }

        /// <summary>
        /// Counts through CountScriptDebugMessages rather than from m_ScriptDebugMessages.
        /// </summary>
        public int GetScriptDebugMessageCount(EScriptDebugMessageType type)
        {
            return CountScriptDebugMessages(type);
        }

        public void ClearDebugMessages()
        {
            ClearScriptDebugMessages();
        }

        public unsafe FixedString* GetScripts()
        {
            return GetLoadedScripts();
        }
    }
}
