using System;
using DortaLor;

namespace EoCPlugin
{
    /// <summary>
    /// The script resources the script list editors offer.
    /// </summary>
    internal static class ScriptResources
    {
        /// <summary>
        /// Adds the GUID of every script resource whose file has the given extension (e.g.
        /// ".charScript" for character scripts).
        /// </summary>
        public static void AddGuids(MStringList list, string extension)
        {
            if (ResourceManager.Instance == null)
                return;
            foreach (Resource resource in ResourceManager.Instance.GetResources().Values)
            {
                ScriptResource script = resource as ScriptResource;
                if (script != null && string.Equals(script.Extension, extension, StringComparison.OrdinalIgnoreCase))
                    list.Add(script.GUID.ToString());
            }
        }
    }
}
