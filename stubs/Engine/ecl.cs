// Stand-in for the engine's client namespace ecl: the client level and item manager, used by the
// editor through pointers.
namespace ecl
{
    public unsafe struct Level
    {
        private int m_Id;
        public int LevelId;
    }

    public unsafe struct ItemManager
    {
        public int FadedItemCount;

        /// <summary>
        /// Shows again the items the camera faded out.
        /// </summary>
        public void UnfadeActiveItems()
        {
            FadedItemCount = 0;
        }
    }

    public unsafe struct EocClient
    {
        public ItemManager* ItemManager;
        public GameObjects.Path DataRoot;
        public bool ShowOffstageObjects;
        public bool ShowInvisibleObjects;
    }

    public static unsafe class Globals
    {
        private static EocClient* s_Client;

        /// <summary>
        /// The game client of the editor, made on first use.
        /// </summary>
        public static EocClient* Client
        {
            get
            {
                if (s_Client == null)
                {
                    s_Client = (EocClient*)System.Runtime.InteropServices.Marshal.AllocHGlobal(sizeof(EocClient));
                    *s_Client = default(EocClient);
                    s_Client->ItemManager = (ItemManager*)System.Runtime.InteropServices.Marshal.AllocHGlobal(sizeof(ItemManager));
                    *s_Client->ItemManager = default(ItemManager);
                }
                return s_Client;
            }
        }
    }
}

namespace ecl
{
    /// <summary>
    /// Stand-in for the client's spectator trigger (a camera trigger): its camera settings.
    /// </summary>
    public unsafe struct SpectatorTrigger
    {
        public float FOV;
        public bool CameraLock;
        public bool Active;

        public void Activate(bool active)
        {
            Active = active;
        }
    }
}
