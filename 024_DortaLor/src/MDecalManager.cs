using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// Keeps the decals of the level.
    /// </summary>
    public class MDecalManager : MGameObjectController
    {
        private static MDecalManager s_Instance;

        public static MDecalManager Instance
        {
            get
            {
                if (s_Instance == null)
                    s_Instance = new MDecalManager();
                return s_Instance;
            }
        }
    }
}
