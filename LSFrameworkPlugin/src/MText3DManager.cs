using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// Keeps the 3D texts of the level.
    /// </summary>
    public class MText3DManager : MGameObjectController
    {
        private static MText3DManager s_Instance;

        /// <summary>
        /// Created on first use.
        /// </summary>
        public static MText3DManager Instance
        {
            get
            {
                if (s_Instance == null)
                    s_Instance = new MText3DManager();
                return s_Instance;
            }
        }

        public MText3DManager()
            : base("Text3Ds")
        {
        }
    }
}
