using System;
using System.Collections.Generic;

// Stand-in for the engine's global template manager (ls::GlobalTemplateManager): the root and
// global templates, found by their id.
namespace ls
{
    public unsafe struct GlobalTemplateManager
    {
        private int m_Id;

        private static readonly Dictionary<string, IntPtr> s_Templates = new Dictionary<string, IntPtr>();

        public static void Register(GlobalTemplateManager* manager, string id, GameObjectTemplate* template)
        {
            s_Templates[id] = (IntPtr)template;
        }

        public static void Unregister(GlobalTemplateManager* manager, string id)
        {
            s_Templates.Remove(id);
        }

        /// <summary>
        /// The template with that id, or null when none is known.
        /// </summary>
        public static GameObjectTemplate* GetByString(GlobalTemplateManager* manager, FixedString* id)
        {
            IntPtr template;
            if (id == null || id->mData == null || !s_Templates.TryGetValue(new string(id->mData), out template))
                return null;
            return (GameObjectTemplate*)template;
        }
    }
}
