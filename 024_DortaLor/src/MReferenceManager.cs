using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// Keeps the references of the level.
    /// </summary>
    public class MReferenceManager : MGameObjectController
    {
        private static MReferenceManager s_Instance;

        /// <summary>
        /// Created on first use.
        /// </summary>
        public static MReferenceManager Instance
        {
            get
            {
                if (s_Instance == null)
                    s_Instance = new MReferenceManager();
                return s_Instance;
            }
        }

        public MReferenceManager()
            : base("References")
        {
            ObjectFolderName = "References";
        }
    }
}
