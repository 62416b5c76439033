// Stand-in for the engine's script debugger types (namespace ls): the flags, step and message
// kinds of the game's script debugger, and the handle of a game object.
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
}
