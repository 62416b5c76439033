using System.Runtime.InteropServices;

// Stand-in for the engine's atmosphere manager (ls::AtmosphereManager): the atmospheres of the
// level and the one being shown.
namespace ls
{
    public unsafe struct AtmosphereManager
    {
        public Atmosphere mCurrentAtmosphere;
        public AtmosphereList mAtmospheres;

        private static AtmosphereManager* s_Manager;

        /// <summary>
        /// The application's atmosphere manager, made on first use.
        /// </summary>
        public static AtmosphereManager* GetManager(void* appModule)
        {
            if (s_Manager == null)
            {
                s_Manager = (AtmosphereManager*)Marshal.AllocHGlobal(sizeof(AtmosphereManager));
                *s_Manager = default(AtmosphereManager);
            }
            return s_Manager;
        }

        // The stand-in plays no sound, so there is no music or ambient sound of the current
        // atmosphere to stop.
        public void StopMusic()
        {
        }

        public void StopAmbientSound()
        {
        }

        public struct AtmosphereList
        {
            public int mCount;

            public int size()
            {
                return mCount;
            }
        }
    }
}
