using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

// Stand-in for the engine's free functions (namespace-level functions of ls, and the module and
// resource managers the editor reaches through them). A module is kept in the game data
// (Mods\<folder>\Module.lsx) and found there again by a later process; a resource the editor adds
// is kept for the rest of the process, and in its package's bank file (ls.Globals.ResourceBanks.cs).
namespace ls
{
    public static unsafe partial class Globals
    {
        #region Strings

        internal static char* AllocWide(string value)
        {
            return (char*)Marshal.StringToHGlobalUni(value ?? string.Empty);
        }

        internal static sbyte* AllocAnsi(string value)
        {
            return (sbyte*)Marshal.StringToHGlobalAnsi(value ?? string.Empty);
        }

        #endregion

        #region Modules

        private class ModuleRecord
        {
            public Module* Module;
            public List<IntPtr> Dependencies = new List<IntPtr>();
            public List<string> DataPacks = new List<string>();
        }

        private static ModManager* s_EditorModManager;
        private static readonly List<ModuleRecord> s_Modules = new List<ModuleRecord>();
        private static Module* s_CurrentModule;

        /// <summary>
        /// The file a module is kept in, in its folder under the game data's Mods.
        /// </summary>
        private const string ModuleFileName = "Module.lsx";

        /// <summary>
        /// The game data folder the engine keeps its modules in, given by the editor's start; while
        /// it is null the modules are kept in memory only.
        /// </summary>
        public static string GameDataPath { get; set; }

        /// <summary>
        /// The editor's module manager, made on first use.
        /// </summary>
        public static ModManager* EditorModManager
        {
            get
            {
                if (s_EditorModManager == null)
                    s_EditorModManager = (ModManager*)Marshal.AllocHGlobal(sizeof(ModManager));
                return s_EditorModManager;
            }
        }

        public static int GetModuleCount(ModManager* manager)
        {
            return s_Modules.Count;
        }

        public static Module* GetAvailableModule(ModManager* manager, int index)
        {
            return s_Modules[index].Module;
        }

        /// <summary>
        /// The loaded module, or null while none is loaded.
        /// </summary>
        public static Module* GetCurrentModule(ModManager* manager)
        {
            return s_CurrentModule;
        }

        public static Module* GetModule(ModManager* manager)
        {
            return s_CurrentModule;
        }

        /// <summary>
        /// Makes the module current when one with that identifier is known.
        /// </summary>
        public static bool LoadModule(ModManager* manager, string guid)
        {
            ModuleRecord record = FindModule(guid);
            if (record == null)
                return false;
            s_CurrentModule = record.Module;
            return true;
        }

        /// <summary>
        /// The folders of a new module that the editors read, under the game data: its scripts,
        /// its content package's folder, and in the editor data its effects and its stats.
        /// </summary>
        private static readonly string[] NewModuleFolders = { "Mods/{0}/Scripts", "Public/{0}/Content/[PAK]_{0}", "Editor/Mods/{0}/Assets/Effects/Effects", "Editor/Mods/{0}/Stats" };

        /// <summary>
        /// Adds a module of that name (also its folder), type and identifier, with its folders and
        /// its content package named after its folder, an empty bank.
        /// </summary>
        public static Module* ModuleManager_CreateModule(ModManager* manager, string name, string type, string guid)
        {
            ModuleRecord record = AddModule(name, name, type, guid);
            WriteModule(record);
            if (GameDataPath != null)
            {
                foreach (string folder in NewModuleFolders)
                    System.IO.Directory.CreateDirectory(System.IO.Path.Combine(GameDataPath, string.Format(folder, name)));
                ObjectVisitor_Write(null, System.IO.Path.Combine(GameDataPath, string.Format(NewModuleFolders[1] + "/{0}.lsb", name)), new List<string[]>());
            }
            return record.Module;
        }

        private static ModuleRecord AddModule(string name, string folder, string type, string guid)
        {
            Module* module = (Module*)Marshal.AllocHGlobal(sizeof(Module));
            module->mName.mData = AllocWide(name);
            module->mFolder.mData = AllocWide(folder);
            module->mType.mData = AllocWide(type);
            module->mGUID.mData = AllocAnsi(guid);
            module->mIsStandard = 0;
            ModuleRecord record = new ModuleRecord();
            record.Module = module;
            s_Modules.Add(record);
            return record;
        }

        private static ModuleRecord FindModule(Module* module)
        {
            foreach (ModuleRecord record in s_Modules)
            {
                if (record.Module == module)
                    return record;
            }
            return null;
        }

        private static ModuleRecord FindModule(string guid)
        {
            foreach (ModuleRecord record in s_Modules)
            {
                if (new string(record.Module->mGUID.mData) == guid)
                    return record;
            }
            return null;
        }

        public static void Module_AddDependency(Module* module, Module* dependency)
        {
            ModuleRecord record = FindModule(module);
            record.Dependencies.Add((IntPtr)dependency);
            WriteModule(record);
        }

        public static void Module_AddDataPack(Module* module, string dataPack)
        {
            ModuleRecord record = FindModule(module);
            record.DataPacks.Add(dataPack);
            WriteModule(record);
        }

        /// <summary>
        /// Writes what the engine keeps of the module into its folder under the game data's Mods:
        /// a "Module" row (name, folder, type, identifier), a "Dependency" row for each module it
        /// depends on (by identifier) and a "DataPack" row for each data pack.
        /// </summary>
        private static void WriteModule(ModuleRecord record)
        {
            if (GameDataPath == null)
                return;
            Module* module = record.Module;
            string folder = System.IO.Path.Combine(GameDataPath, "Mods", new string(module->mFolder.mData));
            List<string[]> rows = new List<string[]>();
            rows.Add(new string[] { "Module", new string(module->mName.mData), new string(module->mFolder.mData), new string(module->mType.mData), new string(module->mGUID.mData) });
            foreach (IntPtr dependency in record.Dependencies)
                rows.Add(new string[] { "Dependency", new string(((Module*)dependency)->mGUID.mData) });
            foreach (string dataPack in record.DataPacks)
                rows.Add(new string[] { "DataPack", dataPack });
            System.IO.Directory.CreateDirectory(folder);
            ObjectVisitor_Write(null, System.IO.Path.Combine(folder, ModuleFileName), rows);
        }

        /// <summary>
        /// Takes in the modules kept in the game data's Mods that the engine does not have yet (a
        /// module made by an earlier process, or copied in), with their dependencies on the modules
        /// it has.
        /// </summary>
        public static void ModuleManager_UpdateModMap(ModManager* manager)
        {
            string mods = GameDataPath != null ? System.IO.Path.Combine(GameDataPath, "Mods") : null;
            if (mods == null || !System.IO.Directory.Exists(mods))
                return;
            Dictionary<ModuleRecord, List<string[]>> found = new Dictionary<ModuleRecord, List<string[]>>();
            foreach (string folder in System.IO.Directory.GetDirectories(mods))
            {
                List<string[]> rows = ObjectVisitor_Read(null, System.IO.Path.Combine(folder, ModuleFileName));
                if (rows == null || rows.Count == 0 || rows[0][0] != "Module" || rows[0].Length < 5 || FindModule(rows[0][4]) != null)
                    continue;
                found[AddModule(rows[0][1], rows[0][2], rows[0][3], rows[0][4])] = rows;
            }
            foreach (KeyValuePair<ModuleRecord, List<string[]>> module in found)
            {
                foreach (string[] row in module.Value)
                {
                    ModuleRecord dependency = row[0] == "Dependency" ? FindModule(row[1]) : null;
                    if (dependency != null)
                        module.Key.Dependencies.Add((IntPtr)dependency.Module);
                    else if (row[0] == "DataPack")
                        module.Key.DataPacks.Add(row[1]);
                }
            }
        }

        public static int GetDependencyCount(Module* module)
        {
            ModuleRecord record = FindModule(module);
            return record != null ? record.Dependencies.Count : 0;
        }

        public static Module* GetDependency(Module* module, int index)
        {
            return (Module*)FindModule(module).Dependencies[index];
        }

        #endregion

        #region Resources

        internal class ResourceRecord
        {
            public Resource* Resource;
            public Guid Id;
            public EResourceType Type;
            public char* Name;
            public char* Package;
            public char* Source;
            public bool Active = true;
            public string MaterialName = string.Empty;
            public List<BlueprintSlot> Slots;
        }

        private static ResourceManager* s_ResourceManager;
        internal static readonly List<ResourceRecord> s_Resources = new List<ResourceRecord>();

        public static ResourceManager* GetResourceManager()
        {
            if (s_ResourceManager == null)
                s_ResourceManager = (ResourceManager*)Marshal.AllocHGlobal(sizeof(ResourceManager));
            return s_ResourceManager;
        }

        internal static ResourceRecord Record(Resource* resource)
        {
            return s_Resources[resource->mHandle];
        }

        /// <summary>
        /// Adds a resource of the type to the package, named as given, with the source file.
        /// Typed resources keep their resource part 4 bytes into the object.
        /// </summary>
        public static Resource* ResourceManager_AddResource(ResourceManager* manager, EResourceType type, string source, string package, string name, bool localized)
        {
            // Room for the largest typed resource the editor reads (texture, sound, ...).
            byte* memory = (byte*)Marshal.AllocHGlobal(64);
            for (int i = 0; i < 64; ++i)
                memory[i] = 0;
            Resource* resource = (Resource*)(memory + 4);
            resource->mHandle = s_Resources.Count;
            ResourceRecord record = new ResourceRecord();
            record.Resource = resource;
            record.Id = Guid.NewGuid();
            record.Type = type;
            record.Name = AllocWide(name);
            record.Package = AllocWide(package);
            record.Source = AllocWide(source);
            s_Resources.Add(record);
            return resource;
        }

        public static Resource* ResourceManager_GetBankResource(ResourceManager* manager, string package, int index)
        {
            foreach (ResourceRecord record in s_Resources)
            {
                if (record.Active && new string(record.Package) == package && index-- == 0)
                    return record.Resource;
            }
            return null;
        }

        public static void ResourceManager_releaseResource(ResourceManager* manager, Resource* resource)
        {
            if (resource != null)
                Record(resource).Active = false;
        }

        /// <summary>
        /// A copy of the resource under a new id, in the same package. An effect's copy gets its own
        /// compiled effect file (a copy of the other's, named by the new id), which Effect_save writes.
        /// </summary>
        public static Resource* ResourceManager_CopyResource(ResourceManager* manager, Resource* resource)
        {
            if (resource == null)
                return null;
            ResourceRecord record = Record(resource);
            string source = new string(record.Source);
            Resource* copy = ResourceManager_AddResource(manager, record.Type, source, new string(record.Package), new string(record.Name), false);
            int handle = copy->mHandle;
            Buffer.MemoryCopy((byte*)resource - 4, (byte*)copy - 4, 64, 64);
            copy->mHandle = handle;
            List<string[]> effect = record.Type == EResourceType.EFFECT ? ObjectVisitor_Read(null, source) : null;
            if (effect != null)
            {
                source = source.Replace('\\', System.IO.Path.DirectorySeparatorChar);
                source = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(source), Record(copy).Id + System.IO.Path.GetExtension(source));
                Resource_SetSource(copy, source);
                ObjectVisitor_Write(null, source, effect);
            }
            return copy;
        }

        public static Guid Resource_GetGUID(Resource* resource)
        {
            return resource != null ? Record(resource).Id : Guid.Empty;
        }

        public static EResourceType Resource_GetType(Resource* resource)
        {
            return Record(resource).Type;
        }

        public static void Resource_SetSource(Resource* resource, string source)
        {
            Record(resource).Source = AllocWide(source);
        }

        public static void Resource_SetPackage(Resource* resource, string package)
        {
            Record(resource).Package = AllocWide(package);
        }

        public static void Resource_SetName(Resource* resource, string name)
        {
            Record(resource).Name = AllocWide(name);
        }

        #endregion

        private static IApp* s_EditorApp;
        private static GameRenderView* s_GameRenderView;

        /// <summary>
        /// The editor application, made on first use.
        /// </summary>
        public static IApp* GetEditorApp()
        {
            if (s_EditorApp == null)
            {
                s_EditorApp = (IApp*)Marshal.AllocHGlobal(sizeof(IApp));
                s_EditorApp->mAppModule = null;
            }
            return s_EditorApp;
        }

        public static GameRenderView* GetGameRenderView(IApp* app)
        {
            if (s_GameRenderView == null)
                s_GameRenderView = (GameRenderView*)Marshal.AllocHGlobal(sizeof(GameRenderView));
            return s_GameRenderView;
        }

        private static DLHeap* s_DLHeap;

        /// <summary>
        /// The engine's global heap.
        /// </summary>
        public static DLHeap* gGetDLHeap()
        {
            if (s_DLHeap == null)
                s_DLHeap = (DLHeap*)Marshal.AllocHGlobal(sizeof(DLHeap));
            return s_DLHeap;
        }

        #region Visuals

        /// <summary>
        /// Makes a visual of the resource; nothing is drawn.
        /// </summary>
        public static Visual* Visual_Create(string resourceId)
        {
            Visual* visual = (Visual*)Marshal.AllocHGlobal(sizeof(Visual));
            *visual = default(Visual);
            return visual;
        }

        public static void Visual_SetVisible(Visual* visual, bool visible)
        {
        }

        /// <summary>
        /// Nothing is drawn, so no visual lies under the screen rectangle.
        /// </summary>
        public static bool Visual_BoxPick(Visual* visual, float x, float y, float width, float height)
        {
            return false;
        }

        /// <summary>
        /// Nothing is drawn, so no ray meets a visual.
        /// </summary>
        public static bool Visual_RayPick(Visual* visual, float x, float y, float z, float directionX, float directionY, float directionZ, float length, out float distance)
        {
            distance = 0;
            return false;
        }

        public static void Visual_Destroy(Visual* visual)
        {
            if (visual != null)
                Marshal.FreeHGlobal((IntPtr)visual);
        }

        /// <summary>
        /// Draws the scene into the frame; nothing is drawn.
        /// </summary>
        public static void Scene_Render(Scene* scene, CameraController* camera, int frameId)
        {
        }

        private static CameraManager* s_CameraManager;

        public static CameraManager* GetCameraManager()
        {
            if (s_CameraManager == null)
                s_CameraManager = (CameraManager*)Marshal.AllocHGlobal(sizeof(CameraManager));
            return s_CameraManager;
        }

        public static ls.Cursor* Cursor_Create()
        {
            return (ls.Cursor*)Marshal.AllocHGlobal(sizeof(ls.Cursor));
        }

        public static void Cursor_Destroy(ls.Cursor* cursor)
        {
            if (cursor != null)
                Marshal.FreeHGlobal((IntPtr)cursor);
        }

        public static void Cursor_SetPosition(ls.Cursor* cursor, float x, float y, float z)
        {
        }

        #region Action maps

        private static readonly Dictionary<string, string> s_ActionMapFiles = new Dictionary<string, string>();
        private static readonly Dictionary<string, int[]> s_ActionMapTypes = new Dictionary<string, int[]>();

        /// <summary>
        /// The action template file of the visual, or null when it has none.
        /// </summary>
        public static string ActionMap_GetFile(string visualId)
        {
            string file;
            return s_ActionMapFiles.TryGetValue(visualId, out file) ? file : null;
        }

        public static int[] ActionMap_GetTypes(string visualId)
        {
            int[] types;
            return s_ActionMapTypes.TryGetValue(visualId, out types) ? types : new int[0];
        }

        /// <summary>
        /// The stand-in keeps no animations, so no action template is out of date.
        /// </summary>
        public static bool ActionMap_Refresh(string file)
        {
            return false;
        }

        public static bool ActionMap_Save(string file)
        {
            return System.IO.File.Exists(file);
        }

        #endregion

        internal class BlueprintSlot
        {
            public string Name;
            public Guid Id;
            public gn.GenomeVariant* Variant;
        }

        /// <summary>
        /// The variables of the blueprint resource: one animation slot for each animation sequence
        /// of its source blueprint, named and identified by the sequence's short name and holding
        /// the id of the animation it plays (the sequence's default until one is assigned), made
        /// when the resource is first read. The stand-in keeps no other blueprint variable.
        /// </summary>
        internal static List<BlueprintSlot> BlueprintSlots(ResourceRecord record)
        {
            if (record.Slots != null)
                return record.Slots;
            record.Slots = new List<BlueprintSlot>();
            string source = new string(record.Source).Replace('\\', System.IO.Path.DirectorySeparatorChar);
            if (!System.IO.File.Exists(source))
                return record.Slots;
            foreach (System.Xml.Linq.XElement sequence in System.Xml.Linq.XDocument.Load(source).Descendants("animation_sequence"))
            {
                Guid id;
                if (!Guid.TryParse((string)sequence.Attribute("name_id"), out id))
                    continue;
                gn.GenomeVariant* variant = (gn.GenomeVariant*)Marshal.AllocHGlobal(sizeof(gn.GenomeVariant));
                *variant = new gn.GenomeVariant { mType = 5 };
                gn.GenomeVariantHelper.SetString(variant, (string)sequence.Attribute("default"));
                record.Slots.Add(new BlueprintSlot { Name = (string)sequence.Attribute("name"), Id = id, Variant = variant });
            }
            return record.Slots;
        }

        /// <summary>
        /// The number of variables of the blueprint: its animation slots.
        /// </summary>
        public static int AnimationBlueprint_GetVariableCount(AnimationBlueprintResource* resource)
        {
            return BlueprintSlots(Record((Resource*)resource)).Count;
        }

        public static gn.GenomeVariant* AnimationBlueprint_GetVariable(AnimationBlueprintResource* resource, int index, out string name, out Guid uuid)
        {
            BlueprintSlot slot = BlueprintSlots(Record((Resource*)resource))[index];
            name = slot.Name;
            uuid = slot.Id;
            return slot.Variant;
        }

        /// <summary>
        /// Shows or hides the level's dummies and their names; nothing is drawn.
        /// </summary>
        public static void Dummies_SetVisible(bool dummies, bool overhead)
        {
        }

        private static int s_NextFrameId = 1;
        private static readonly Dictionary<int, IntPtr[]> s_Frames = new Dictionary<int, IntPtr[]>();

        /// <summary>
        /// Creates a render frame: the main game scene when mainScene is true, otherwise an empty
        /// scene of its own; each frame gets its own camera. Returns the frame's id.
        /// </summary>
        public static int Frame_Create(bool mainScene, string name, out Scene* scene, out CameraController* camera)
        {
            scene = (Scene*)Marshal.AllocHGlobal(sizeof(Scene));
            *scene = new Scene();
            camera = (CameraController*)Marshal.AllocHGlobal(sizeof(CameraController));
            *camera = new CameraController();
            int id = s_NextFrameId++;
            s_Frames[id] = new IntPtr[] { (IntPtr)scene, (IntPtr)camera };
            return id;
        }

        public static void Frame_Release(int frameId)
        {
            IntPtr[] frame;
            if (s_Frames.TryGetValue(frameId, out frame))
            {
                s_Frames.Remove(frameId);
                foreach (IntPtr pointer in frame)
                    Marshal.FreeHGlobal(pointer);
            }
        }

        #region Sound

        private static SoundManager* s_SoundManager;

        public static SoundManager* GetSoundManager(ResourceManager* resourceManager)
        {
            if (s_SoundManager == null)
                s_SoundManager = (SoundManager*)Marshal.AllocHGlobal(sizeof(SoundManager));
            return s_SoundManager;
        }

        /// <summary>
        /// The sound event of the resource hash, with its data loaded.
        /// </summary>
        public static SoundEvent* Sound_FindEvent(uint hash)
        {
            SoundEvent* soundEvent = (SoundEvent*)Marshal.AllocHGlobal(sizeof(SoundEvent));
            soundEvent->mLoaded = true;
            return soundEvent;
        }

        /// <summary>
        /// Lets go of the event's data; a later play loads it again.
        /// </summary>
        public static void Sound_UnloadEvent(SoundManager* soundManager, SoundEvent* soundEvent)
        {
            soundEvent->mLoaded = false;
        }

        /// <summary>
        /// Starts a playing of the event (loading its data when it was let go), which lasts until
        /// it is stopped.
        /// </summary>
        public static SoundObject* Sound_Play(SoundEvent* soundEvent)
        {
            soundEvent->mLoaded = true;
            SoundObject* soundObject = (SoundObject*)Marshal.AllocHGlobal(sizeof(SoundObject));
            soundObject->mEvent = soundEvent;
            soundObject->mPlaying = true;
            return soundObject;
        }

        public static void Sound_Stop(SoundObject* soundObject)
        {
            soundObject->mPlaying = false;
        }

        #endregion

        /// <summary>
        /// The number of renderable objects of a visual; the stand-in's visuals have none.
        /// </summary>
        public static int VisualResource_GetObjectCount(VisualResource* visual)
        {
            return 0;
        }

        public static void Material_Refresh(Resource* material)
        {
        }

        /// <summary>
        /// The name of the material that a material resource instances.
        /// </summary>
        public static string Material_GetName(Resource* material)
        {
            return Record(material).MaterialName;
        }

        public static void Material_SetName(Resource* material, string name)
        {
            Record(material).MaterialName = name;
        }

        public static void Visual_SetTransitions(Visual* visual, int count)
        {
        }

        /// <summary>
        /// The stand-in's skeletons have no bones.
        /// </summary>
        public static uint Skeleton_GetBoneCount(Skeleton* skeleton)
        {
            return 0;
        }

        /// <summary>
        /// The bone at the index; the stand-in's skeletons have none.
        /// </summary>
        public static Skeleton.Bone* Skeleton_GetBone(Skeleton* skeleton, uint index)
        {
            throw new ArgumentOutOfRangeException("index");
        }

        public static Shape* Shape_Create(GameRenderView* view)
        {
            Shape* shape = (Shape*)Marshal.AllocHGlobal(sizeof(Shape));
            *shape = default(Shape);
            return shape;
        }

        public static void Shape_SetVisible(Shape* shape, bool visible)
        {
        }

        #endregion

        public static void* GetLocalTemplateManager()
        {
            return null;
        }
    }
}
