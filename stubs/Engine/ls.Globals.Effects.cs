using System.Runtime.InteropServices;

namespace ls
{
    // Effect instances of the stand-in (see fx.Globals): the engine's global timer, its game
    // component client and the effect functions the editor reaches through ls.
    public static unsafe partial class Globals
    {
        private static Timer* s_GlobalTimer;
        private static GameComponentClient* s_GameComponentClient;

        public static Timer* GetGlobalTimer()
        {
            if (s_GlobalTimer == null)
                s_GlobalTimer = (Timer*)Marshal.AllocHGlobal(sizeof(Timer));
            return s_GlobalTimer;
        }

        public static GameComponentClient* GetGameComponentClient()
        {
            if (s_GameComponentClient == null)
                s_GameComponentClient = (GameComponentClient*)Marshal.AllocHGlobal(sizeof(GameComponentClient));
            return s_GameComponentClient;
        }

        /// <summary>
        /// A new effect instance of the resource, not loaded yet.
        /// </summary>
        public static fx.Effect* Effect_create(GameComponentClient* client, EffectResource* resource)
        {
            return fx.Globals.Effect_Create(resource);
        }

        /// <summary>
        /// An effect resource read from an effect file outside the resource banks (the editor's
        /// unsaved effect); null when the file does not exist. Free it with EffectResource_Destroy.
        /// </summary>
        public static EffectResource* EffectResource_CreateFromFile(string file)
        {
            if (string.IsNullOrEmpty(file) || !System.IO.File.Exists(file))
                return null;
            return (EffectResource*)ResourceManager_AddResource(GetResourceManager(), EResourceType.EFFECT, file, string.Empty,
                System.IO.Path.GetFileNameWithoutExtension(file), false);
        }

        public static void EffectResource_Destroy(EffectResource* resource)
        {
            if (resource != null)
            {
                ResourceManager_releaseResource(GetResourceManager(), &resource->Resource);
                // Typed resources lie 4 bytes into their memory (see ResourceManager_AddResource).
                Marshal.FreeHGlobal((System.IntPtr)((byte*)resource - 4));
            }
        }

        public static bool Effect_Check(fx.Effect* effect, fx.Effect.InstanceComponentFlags flag)
        {
            return fx.Globals.Effect_Check(effect, flag);
        }
    }
}
