/*
 * Gives static access to engine trigger objects. The trigger visualizer is fetched again on every
 * read. The client and server trigger factories are unmanaged blocks allocated on first read and
 * returned unchanged on later reads.
 */
using System;
using System.Runtime.InteropServices;

namespace EoCPlugin
{
    /// <summary>
    /// The engine objects the plugin's trigger code reaches directly: the trigger visualizer and
    /// the client and server trigger factories.
    /// </summary>
    internal static unsafe class NativeGlobals
    {
        private static GameObjects.TriggerFactory* s_ClientTriggerFactory;
        private static GameObjects.TriggerFactory* s_ServerTriggerFactory;

        public static mon.EoCTriggerVisualizer* TriggerVisualizer
        {
            get { return mon.UtilFunctions.GetEoCTriggerVisualizer(); }
        }

        public static GameObjects.TriggerFactory* ClientTriggerFactory
        {
            get
            {
                if (s_ClientTriggerFactory == null)
                    s_ClientTriggerFactory = (GameObjects.TriggerFactory*)Marshal.AllocHGlobal(sizeof(GameObjects.TriggerFactory));
                return s_ClientTriggerFactory;
            }
        }

        public static GameObjects.TriggerFactory* ServerTriggerFactory
        {
            get
            {
                if (s_ServerTriggerFactory == null)
                    s_ServerTriggerFactory = (GameObjects.TriggerFactory*)Marshal.AllocHGlobal(sizeof(GameObjects.TriggerFactory));
                return s_ServerTriggerFactory;
            }
        }
    }
}
