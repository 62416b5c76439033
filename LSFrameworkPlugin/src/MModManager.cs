using System;
using System.Collections.Generic;

namespace DortaLor
{
    /// <summary>
    /// Managed view of the engine's module manager: the modules found in the data folder and the
    /// module that is loaded.
    /// </summary>
    public unsafe partial class MModManager
    {
        private ls.ModManager* m_Manager;

        public MModManager(ls.ModManager* manager)
        {
            m_Manager = manager;
        }

        /// <summary>
        /// Refreshes the engine's module map and wraps every module in it.
        /// </summary>
        public List<MModule> GetAvailableMods()
        {
            List<MModule> mods = new List<MModule>();
            if (m_Manager == null)
                return mods;

            Module1.ModuleManager_UpdateModMap(m_Manager);
            int count = ls.Globals.GetModuleCount(m_Manager);
            for (int i = 0; i < count; ++i)
            {
                mods.Add(new MModule(ls.Globals.GetAvailableModule(m_Manager, i)));
            }
            return mods;
        }

        /// <summary>
        /// Returns null when no available module carries the identifier or it does not parse.
        /// </summary>
        public MModule GetAvailableModWithGUID(string guid)
        {
            Guid id;
            if (!Guid.TryParse(guid, out id))
                return null;
            return GetAvailableModWithGUID(id);
        }

        public MModule GetAvailableModWithGUID(Guid guid)
        {
            foreach (MModule mod in GetAvailableMods())
            {
                if (mod.GUID == guid)
                    return mod;
            }
            return null;
        }

        /// <summary>
        /// The loaded module, or null when none is loaded.
        /// </summary>
        public MModule ActiveMod
        {
            get
            {
                if (m_Manager == null)
                    return null;
                ls.Module* module = ls.Globals.GetCurrentModule(m_Manager);
                return module != null ? new MModule(module) : null;
            }
        }
    }

    public unsafe partial class MModule
    {
        /// <summary>
        /// The modules this one depends on, in load order, without this one.
        /// </summary>
        public System.Collections.Generic.List<MModule> GetDependentModules()
        {
            System.Collections.Generic.List<MModule> modules = new System.Collections.Generic.List<MModule>();
            int count = ls.Globals.GetDependencyCount(m_Module);
            for (int i = 0; i < count; ++i)
            {
                modules.Add(new MModule(ls.Globals.GetDependency(m_Module, i)));
            }
            return modules;
        }

        /// <summary>
        /// The dependencies first, then this module last, so later entries override earlier ones.
        /// </summary>
        public System.Collections.Generic.List<MModule> GetLoadOrderedModules()
        {
            System.Collections.Generic.List<MModule> modules = GetDependentModules();
            modules.Add(this);
            return modules;
        }
    }

    /// <summary>
    /// Reads the name, identifier and folder of a native module.
    /// </summary>
    internal static unsafe class ModuleInterop
    {
        public static ls.STDWString* GetName(ls.Module* module)
        {
            return &module->mName;
        }

        public static ls.STDWString* GetFolder(ls.Module* module)
        {
            return &module->mFolder;
        }

        public static ls.FixedString* GetGUID(ls.Module* module)
        {
            return &module->mGUID;
        }

        public static char* GetWideChars(ls.STDWString* str)
        {
            return str->mData;
        }

        public static sbyte* GetChars(ls.FixedString* str)
        {
            return str->mData;
        }

        public static bool IsStandard(ls.Module* module)
        {
            return module->mIsStandard != 0;
        }
    }
}
