using AlnoTix;
using DortaLor;

namespace EoCPlugin
{
    /// <summary>
    /// The controller of the level's characters (saved as "characters-&lt;level&gt;").
    /// </summary>
    public class MCharacterManager : MGameObjectController
    {
        private static MCharacterManager s_Instance;

        public static MCharacterManager Instance
        {
            get
            {
                if (s_Instance == null)
                    s_Instance = new MCharacterManager();
                return s_Instance;
            }
        }

        private MCharacterManager()
        {
            DefaultXML = "characters-";
        }

        public override string Name
        {
            get { return "Characters"; }
        }

        public override bool HasLocals
        {
            get { return true; }
        }

        public override bool HasGlobals
        {
            get { return true; }
        }
    }
}
