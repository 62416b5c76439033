using System;

// Stand-in for the engine's GameObjects namespace (the game object, trigger and terrain types as
// the editor's older code names them): plain data the editor reads and writes through pointers.
// Terrain layers live in the template's buffer; a terrain keeps its patch grid, written to and
// read from the data file its template names; debug and physics objects are opaque and render
// nothing.
namespace GameObjects
{
    public enum ETriggerPhysicsType
    {
        TPT_Sphere = 0,
        TPT_Box = 1,
        TPT_Polygon = 2,
        ManualPolyhedron = 3,
    }

    public enum EScriptType
    {
        None = 0,
        Character = 1,
        Items = 2,
    }

    public unsafe struct IGameObject
    {
        private int m_Id;
    }

    public unsafe struct GameObject
    {
        private int m_Id;
    }

    public unsafe struct GameObjectTemplate
    {
        private int m_Id;
    }

    public unsafe struct LocalTemplateManager
    {
        private int m_Id;
    }

    /// <summary>
    /// The engine's trigger (ls.Trigger first) with the physics of its shape.
    /// </summary>
    public unsafe struct Trigger
    {
        public ls.Trigger mTrigger;
        public void* AreaTRG;
    }

    /// <summary>
    /// The engine's trigger template (ls.TriggerTemplate first) with its shape and colour.
    /// </summary>
    public unsafe struct TriggerTemplate
    {
        public ls.TriggerTemplate mTemplate;
        public ETriggerPhysicsType PhysicsType;
        public void* PhysicsData;
        public float* Color;

        public ETriggerPhysicsType GetPhysicsType()
        {
            return PhysicsType;
        }

        /// <summary>
        /// Switches the trigger to another shape; the shape data starts at its defaults.
        /// </summary>
        public void ChangeTriggerPhysicsType(ETriggerPhysicsType type)
        {
            if (PhysicsData != null)
                System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)PhysicsData);
            int size = type == ETriggerPhysicsType.TPT_Sphere ? sizeof(SpherePhysicsData)
                : (type == ETriggerPhysicsType.TPT_Box ? sizeof(BoxPhysicsData) : sizeof(PolyPhysicsData));
            PhysicsData = (void*)System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
            for (int i = 0; i < size; ++i)
                ((byte*)PhysicsData)[i] = 0;
            PhysicsType = type;
        }
    }

    public unsafe struct SphereTriggerPhysics
    {
        public float Radius;

        public void SetRadius(float radius)
        {
            Radius = radius;
        }
    }

    public unsafe struct PolyTriggerPhysics
    {
        public float Height;

        public void SetHeight(float height)
        {
            Height = height;
        }
    }

    /// <summary>
    /// Builds the physics of a trigger object from its template (in place of the physics it had):
    /// a sphere's radius, a polygon's height.
    /// </summary>
    public unsafe struct TriggerFactory
    {
        private int m_Id;

        public void CreateTriggerPhysics(Trigger* trigger, TriggerTemplate* template)
        {
            if (trigger == null || template == null)
                return;
            System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)trigger->AreaTRG);
            if (template->PhysicsType == ETriggerPhysicsType.TPT_Sphere)
            {
                SphereTriggerPhysics* sphere = (SphereTriggerPhysics*)System.Runtime.InteropServices.Marshal.AllocHGlobal(sizeof(SphereTriggerPhysics));
                sphere->Radius = template->PhysicsData != null ? ((SpherePhysicsData*)template->PhysicsData)->Radius : 0.0f;
                trigger->AreaTRG = sphere;
            }
            else
            {
                PolyTriggerPhysics* poly = (PolyTriggerPhysics*)System.Runtime.InteropServices.Marshal.AllocHGlobal(sizeof(PolyTriggerPhysics));
                poly->Height = template->PhysicsType == ETriggerPhysicsType.TPT_Polygon && template->PhysicsData != null ? ((PolyPhysicsData*)template->PhysicsData)->Height : 0.0f;
                trigger->AreaTRG = poly;
            }
        }
    }

    public unsafe struct SpherePhysicsData
    {
        public float Radius;
    }

    public unsafe struct BoxPhysicsData
    {
        public float BoundaryX;
        public float BoundaryY;
        public float BoundaryZ;
    }

    public unsafe struct PolyPhysicsData
    {
        public float Height;
        public void* Points;
        public int NumPoints;
    }

    public unsafe struct Bound
    {
        public ls.Vector3 Min;
        public ls.Vector3 Max;
        public float Radius;
    }

    public unsafe struct RenderableObject
    {
        private int m_Id;
    }

    public unsafe struct RenderObject
    {
        private int m_Id;
    }

    public unsafe struct PhysicsObject
    {
        private int m_Id;
    }

    public unsafe struct PhysicsOverlay
    {
        private int m_Id;
    }

    public unsafe struct DebugObject
    {
        private int m_Id;
    }

    public unsafe struct Position2
    {
        public float X, Y, Z;
    }

    public unsafe struct Rotation
    {
        public float M00, M01, M02, M10, M11, M12, M20, M21, M22;
    }

    public unsafe struct Path
    {
        public sbyte* mData;
    }

    public unsafe struct TerrainObject
    {
        private int m_Id;
    }

    public unsafe struct TerrainManager
    {
        private int m_Id;
    }

    public unsafe struct TerrainLayerSetting
    {
        public ls.FixedString DetailMapName;
    }

    /// <summary>
    /// The layer settings of a terrain template: Count entries at Buf.
    /// </summary>
    public unsafe struct TerrainLayerSettingBuffer
    {
        public TerrainLayerSetting* Buf;
        public uint Count;
    }

    /// <summary>
    /// Free functions on terrain templates and objects. Template layers are edited in place; a
    /// terrain's data file holds its patch grid, its meta data file which layers are hidden.
    /// </summary>
    public static unsafe class Ext
    {
        private static readonly System.Collections.Generic.Dictionary<System.IntPtr, System.IntPtr> s_Terrains = new System.Collections.Generic.Dictionary<System.IntPtr, System.IntPtr>();

        /// <summary>
        /// Lets go of the terrain made from the template: it is read from its file again.
        /// </summary>
        internal static void ForgetTerrain(eoc.TerrainTemplate* template)
        {
            s_Terrains.Remove((System.IntPtr)template);
        }

        /// <summary>
        /// The terrain object made from a terrain template: the patch grid of the data file that
        /// the template names beside its own file, else one patch until it is resized.
        /// </summary>
        public static ls.Terrain* GetTerrain(eoc.TerrainTemplate* template)
        {
            System.IntPtr terrain;
            if (!s_Terrains.TryGetValue((System.IntPtr)template, out terrain))
            {
                terrain = System.Runtime.InteropServices.Marshal.AllocHGlobal(sizeof(ls.Terrain));
                *(ls.Terrain*)terrain = new ls.Terrain { TerrainId = s_Terrains.Count + 1, PatchesX = 1, PatchesY = 1 };
                s_Terrains.Add((System.IntPtr)template, terrain);
                string file = template->TemplateName.mData != null && template->Base.mFileName.mData != null
                    ? System.IO.Path.Combine(System.IO.Path.GetDirectoryName(LocalPath(new string(template->Base.mFileName.mData))), new string(template->TemplateName.mData)) : null;
                string[] patches = file != null && System.IO.File.Exists(file) ? System.IO.File.ReadAllText(file).Split('\t') : null;
                if (patches != null && patches.Length == 3 && patches[0] == "Patches")
                {
                    ((ls.Terrain*)terrain)->PatchesX = int.Parse(patches[1]);
                    ((ls.Terrain*)terrain)->PatchesY = int.Parse(patches[2]);
                }
            }
            return (ls.Terrain*)terrain;
        }

        private static string LocalPath(string file)
        {
            return file.Replace('\\', System.IO.Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Writes the text into the file, making its folder when missing.
        /// </summary>
        private static void WriteFile(char* fileName, string text)
        {
            string file = LocalPath(new string(fileName));
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
            System.IO.File.WriteAllText(file, text);
        }

        public static void SwapLayersInTemplate(eoc.TerrainTemplate* template, int index1, int index2)
        {
            if (index1 < template->LayerSettingCount && index2 < template->LayerSettingCount)
            {
                TerrainLayerSetting setting = template->LayerSettings.Buf[index1];
                template->LayerSettings.Buf[index1] = template->LayerSettings.Buf[index2];
                template->LayerSettings.Buf[index2] = setting;
            }
        }

        public static void SwapLayersInTerrainObject(ls.Terrain* terrain, int index1, int index2)
        {
        }

        public static void RemoveLayerFromTemplate(eoc.TerrainTemplate* template, int index)
        {
            if (index < 0 || index >= template->LayerSettingCount)
                return;
            for (uint i = (uint)index; i + 1 < template->LayerSettingCount; ++i)
                template->LayerSettings.Buf[i] = template->LayerSettings.Buf[i + 1];
            template->LayerSettingCount--;
            template->LayerSettings.Count = template->LayerSettingCount;
        }

        public static void RemoveLayerFromTerrainObject(ls.Terrain* terrain, uint index)
        {
        }

        /// <summary>
        /// Names the file of the terrain's data, which the template is saved with.
        /// </summary>
        public static void SetTemplateName(eoc.TerrainTemplate* template, sbyte* name)
        {
            template->TemplateName.Set(new string(name));
        }

        public static void SaveData(ls.Terrain* terrain, char* fileName)
        {
            WriteFile(fileName, "Patches\t" + terrain->PatchesX + "\t" + terrain->PatchesY);
        }

        public static void SaveMetaData(ls.Terrain* terrain, char* fileName)
        {
            WriteFile(fileName, "HiddenLayers\t" + terrain->HiddenLayers);
        }

        public static TerrainManager* GetLoadedTerrainManager(void* client)
        {
            return null;
        }

        public static void RemoveTerrainObject(TerrainManager* manager, TerrainObject* terrain)
        {
        }

        public static GameObjectTemplate* ToGameObjectTemplate(GameObjectTemplate* template)
        {
            return template;
        }

        public static void RemoveGameObjectTemplateEntry(LocalTemplateManager* manager, GameObjectTemplate* template)
        {
        }
    }
}
