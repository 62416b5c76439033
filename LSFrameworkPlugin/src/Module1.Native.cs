using System;
using System.Runtime.InteropServices;

// Stand-in for the engine glue that this assembly's Module1 and LSFrameworkInstances call into
// (native helpers of the host): each member hands on to the engine stand-in (stubs/Engine).
namespace DortaLor
{
    internal unsafe partial class Module1
    {
        /// <summary>
        /// Points at the engine's game; read as an int handle by ModuleSettings_Guid.
        /// </summary>
        internal static void* g_pGame = (void*)Marshal.AllocHGlobal(8);

        internal static IApp* GetEditorApp()
        {
            return ls.Globals.GetEditorApp();
        }

        internal static ls.GameRenderView* GetGameRenderView()
        {
            return ls.Globals.GetGameRenderView(ls.Globals.GetEditorApp());
        }

        internal static ls.GameRenderView* GetGameRenderView(IApp* app)
        {
            return ls.Globals.GetGameRenderView(app);
        }

        /// <summary>
        /// The modules of the engine's module map, in its order.
        /// </summary>
        private static readonly System.Collections.Generic.List<IntPtr> s_ModMap = new System.Collections.Generic.List<IntPtr>();

        /// <summary>
        /// Has the engine take in the modules kept in the game data, then takes the engine's
        /// modules into the module map again.
        /// </summary>
        internal static void ModuleManager_UpdateModMap(ls.ModManager* manager)
        {
            ls.Globals.ModuleManager_UpdateModMap(manager);
            s_ModMap.Clear();
            int count = ls.Globals.GetModuleCount(manager);
            for (int i = 0; i < count; ++i)
                s_ModMap.Add((IntPtr)ls.Globals.GetAvailableModule(manager, i));
        }

        /// <summary>
        /// The engine's module map: its entries' base at offset 4 and their count at offset 12,
        /// entries 256 bytes apart. The stand-in's base is 0, so an entry is its offset from the
        /// first, which the ModuleSettings helpers take back to its module.
        /// </summary>
        internal static ls.ModuleManager* ModuleManager_ModMap(ls.ModManager* manager)
        {
            ls.ModuleManager* map = (ls.ModuleManager*)Marshal.AllocHGlobal(sizeof(ls.ModuleManager));
            map->mEntries = 0;
            map->mCount = s_ModMap.Count;
            return map;
        }

        /// <summary>
        /// The module of a module map entry (an offset from the first entry), else the module
        /// itself.
        /// </summary>
        private static ls.Module* ModMapModule(ls.Module* module)
        {
            long entry = (long)module;
            return entry >= 0 && entry < s_ModMap.Count * 256L && entry % 256 == 0 ? (ls.Module*)s_ModMap[(int)(entry / 256)] : module;
        }

        internal static ls.STDWString* ModuleSettings_Directory(ls.Module* module)
        {
            return &ModMapModule(module)->mFolder;
        }

        internal static ls.STDWString* ModuleSettings_Name(ls.Module* module)
        {
            return &ModMapModule(module)->mName;
        }

        internal static ls.FixedString* ModuleSettings_Guid(ls.Module* module)
        {
            return &ModMapModule(module)->mGUID;
        }

        /// <summary>
        /// The identifier of the loaded module of the game.
        /// </summary>
        internal static ls.FixedString* ModuleSettings_Guid(int game)
        {
            ls.Module* module = ls.Globals.GetCurrentModule(ls.Globals.EditorModManager);
            if (module == null)
            {
                ls.FixedString* empty = (ls.FixedString*)Marshal.AllocHGlobal(sizeof(ls.FixedString));
                empty->mData = (sbyte*)Marshal.StringToHGlobalAnsi(String.Empty);
                return empty;
            }
            return &module->mGUID;
        }

        internal static char* String_CStr(ls.STDWString* str)
        {
            return str->mData;
        }

        internal static sbyte* String_CStr(ls.FixedString* str)
        {
            return str->mData;
        }

        /// <summary>
        /// The loaded module of the module manager.
        /// </summary>
        internal static ls.Module* ModuleManager_GetCurrentModule(ls.ModManager* manager)
        {
            return ls.Globals.GetCurrentModule(manager);
        }

        /// <summary>
        /// The settings of a module; the stand-in keeps them in the module itself.
        /// </summary>
        internal static ls.Module* Module_GetSettings(ls.Module* module)
        {
            return module;
        }

        internal static ls.STDWString* ModuleSettings_GetDirectory(ls.Module* settings)
        {
            return &settings->mFolder;
        }

        internal static char* WString_CStr(ls.STDWString* str)
        {
            return String_CStr(str);
        }

        /// <summary>
        /// The engine's core, which holds the localization roots.
        /// </summary>
        internal static void* GetCore()
        {
            return null;
        }

        /// <summary>
        /// The map of the localization roots: their base at offset 4 and their count at offset 12,
        /// entries 56 bytes apart. The stand-in's roots are the Localization folders of the loaded
        /// modules; its base is 0, so an entry is its offset from the first.
        /// </summary>
        internal static ls.kr* Core_GetLocalizationRoots(void* core)
        {
            foreach (IntPtr root in s_LocalizationRoots)
                Marshal.FreeHGlobal(root);
            s_LocalizationRoots.Clear();
            TranslatedStringKeyPlugin plugin = new TranslatedStringKeyPlugin();
            foreach (string root in plugin.GetLocalizationRoots())
                s_LocalizationRoots.Add(Marshal.StringToHGlobalUni(root));

            byte* map = (byte*)Marshal.AllocHGlobal(16);
            for (int i = 0; i < 16; ++i)
                map[i] = 0;
            *(int*)(map + 12) = s_LocalizationRoots.Count;
            return (ls.kr*)map;
        }

        private static readonly System.Collections.Generic.List<IntPtr> s_LocalizationRoots = new System.Collections.Generic.List<IntPtr>();

        /// <summary>
        /// The path of a localization root entry.
        /// </summary>
        internal static char* LocalizationRoot_Path(int entry)
        {
            return (char*)s_LocalizationRoots[entry / 56];
        }

        /// <summary>
        /// The engine's action template manager.
        /// </summary>
        internal static void* GetActionTemplateManager()
        {
            return null;
        }

        /// <summary>
        /// Reloads the engine's action templates; the stand-in keeps none.
        /// </summary>
        internal static void ActionTemplateManager_Reload(void* actionTemplateManager)
        {
        }

        /// <summary>
        /// Reloads the root templates of the loaded module into the framework's template manager.
        /// </summary>
        internal static void ReloadRootTemplates(ls.ModManager* manager)
        {
            FrameworkPlugin.TemplateManager.LoadRootTemplates();
        }
    }

    /// <summary>
    /// The engine managers this assembly reaches directly.
    /// </summary>
    internal static unsafe partial class LSFrameworkInstances
    {
        internal static ls.ResourceManager* GetResourceManager()
        {
            return ls.Globals.GetResourceManager();
        }

        internal static ls.CameraManager* GetCameraManager()
        {
            return ls.Globals.GetCameraManager();
        }

        /// <summary>
        /// The engine's global timer, which effects are played on.
        /// </summary>
        internal static ls.Timer* GlobalTimer
        {
            get { return ls.Globals.GetGlobalTimer(); }
        }

        /// <summary>
        /// The client effect instances are created for.
        /// </summary>
        internal static ls.GameComponentClient* GameComponentClient
        {
            get { return ls.Globals.GetGameComponentClient(); }
        }
    }
}
