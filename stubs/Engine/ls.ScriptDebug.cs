// Stand-in for the engine's script debugger types (namespace ls): the flags, step and message
// kinds of the game's script debugger, its breakpoints with their conditions, and the parameter
// values of a debugged object.
namespace ls
{
    [System.Flags]
    public enum EScriptDebugContextFlags : uint
    {
        None = 0,
        EstablishDebugConnection = 1,
        DebuggerPaused = 2,
        DebuggerStepping = 4,
        DebuggingGameScript = 8,
        DebuggingEvent = 16,
        ReloadingObjects = 32,
        ReloadingScripts = 64,
        FollowingDebugHelper = 128,
    }

    public enum EScriptDebugStepType
    {
        None = 0,
    }

    public enum EScriptDebugMessageType
    {
        Info = 0,
        Warning = 1,
        Error = 2,
    }

    public enum EScriptBreakpointConditionType
    {
        HitCount = 0,
        Expression = 1,
    }

    /// <summary>
    /// A hit count test (CompareType: equal, not equal, at least, less than, multiple of HitCount)
    /// or a parameter test (the parameter of the scope compared with Value: equal, not equal, at
    /// least, less than).
    /// </summary>
    public struct ScriptBreakpointCondition
    {
        public EScriptBreakpointConditionType Type;
        public int CompareType;
        public int HitCount;
        public FixedString ScopeName;
        public FixedString ParameterName;
        public FixedString Value;
    }

    public unsafe struct ScriptBreakpoint
    {
        public sbyte IsEnabled;
        public int ConditionCount;
        public ScriptBreakpointCondition* Conditions;
    }

    /// <summary>One script parameter of a debugged object: its file, scope, name, value and type.</summary>
    public struct ScriptDebugParam
    {
        public FixedString File;
        public FixedString Scope;
        public FixedString Name;
        public FixedString Value;
        public FixedString Type;
    }

    public unsafe struct ScriptDebugData
    {
        public ulong ObjectHandle;
        public int ParamCount;
        public ScriptDebugParam* Params;
    }
}
