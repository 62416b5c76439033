using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

// Stand-in for the engine's native AnimationBlueprintManagerListener: it calls the registered
// function back each time the genome manager reloads compiled blueprints, and compiles blueprint
// graph files. The stand-in has no compiler: a graph file that exists "compiles" without messages
// and without output.
public unsafe struct AnimationBlueprintManagerListener
{
    private static readonly List<IntPtr> s_Listeners = new List<IntPtr>();
    private static readonly Dictionary<IntPtr, IntPtr> s_Callbacks = new Dictionary<IntPtr, IntPtr>();

    private int m_Id;

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void Callback();

    /// <summary>
    /// Registers the function pointer (a cdecl function without arguments) with the genome
    /// manager.
    /// </summary>
    public static AnimationBlueprintManagerListener* Create(IntPtr onBlueprintsReloaded)
    {
        AnimationBlueprintManagerListener* listener = (AnimationBlueprintManagerListener*)Marshal.AllocHGlobal(sizeof(AnimationBlueprintManagerListener));
        listener->m_Id = s_Listeners.Count + 1;
        s_Listeners.Add((IntPtr)listener);
        s_Callbacks[(IntPtr)listener] = onBlueprintsReloaded;
        return listener;
    }

    public static void Destroy(AnimationBlueprintManagerListener* listener)
    {
        if (listener == null)
            return;
        s_Listeners.Remove((IntPtr)listener);
        s_Callbacks.Remove((IntPtr)listener);
        Marshal.FreeHGlobal((IntPtr)listener);
    }

    /// <summary>
    /// Compiles the graph file; the compiler's messages (lines starting "Warning: " or "Error: ")
    /// are added to messages. After a successful compile of a file that is not temporary the
    /// genome manager reloads the blueprints and tells every listener.
    /// </summary>
    public static bool Compile(string sourceFile, bool temporary, List<string> messages)
    {
        if (!File.Exists(sourceFile))
        {
            messages.Add("Error: cannot open " + sourceFile);
            return false;
        }
        if (!temporary)
        {
            // A pointer made from a managed delegate gives back that delegate, of the type it was
            // registered as; a native function comes back as a Callback.
            foreach (IntPtr callback in new List<IntPtr>(s_Callbacks.Values))
                Marshal.GetDelegateForFunctionPointer(callback, typeof(Callback)).DynamicInvoke();
        }
        return true;
    }
}
