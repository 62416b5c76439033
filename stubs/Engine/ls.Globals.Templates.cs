using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

// Stand-in for the engine's template banks: the root templates of the modules and the templates
// (placed objects) of the levels. A template is a GameObjectTemplate (the typed templates keep it
// first) with its type name, id, the ids of the templates it groups (a prefab's objects) and, for
// a wall construction, its walls (the ids of each wall's pieces) and the intersections joining
// them, for a level template its sub-level's name and persistence flags, for a terrain the name
// of its data file. A bank is a file of the object visitor's rows: a "Template" row (type, id)
// and the rows of its values after it. A root template (one without a root template of its own)
// is known to the global template manager by its id.
namespace ls
{
    public static unsafe partial class Globals
    {
        private class TemplateRecord
        {
            public Guid Id;
            public List<Guid> Children = new List<Guid>();
            public List<Guid[]> Walls = new List<Guid[]>();
            public List<Guid> Intersections = new List<Guid>();
        }

        private static readonly Dictionary<IntPtr, TemplateRecord> s_TemplateRecords = new Dictionary<IntPtr, TemplateRecord>();
        private static readonly Dictionary<Guid, IntPtr> s_TemplatesById = new Dictionary<Guid, IntPtr>();

        /// <summary>
        /// Room for the largest typed template.
        /// </summary>
        private static int TemplateSize
        {
            get
            {
                return Math.Max(Math.Max(Math.Max(sizeof(LightProbeTemplate), sizeof(GameObjects.TriggerTemplate)), Math.Max(sizeof(eoc.CharacterTemplate), sizeof(eoc.ItemTemplate))), Math.Max(sizeof(SplineTemplate), sizeof(eoc.TerrainTemplate)));
            }
        }

        /// <summary>
        /// The template with that id, made (empty, of the type) when the engine has none yet.
        /// </summary>
        public static GameObjectTemplate* Template_Create(string type, Guid id, string name)
        {
            IntPtr pointer;
            if (!s_TemplatesById.TryGetValue(id, out pointer))
            {
                pointer = Marshal.AllocHGlobal(TemplateSize);
                byte* bytes = (byte*)pointer;
                for (int i = 0; i < TemplateSize; ++i)
                    bytes[i] = 0;
                s_TemplateRecords[pointer] = new TemplateRecord { Id = id };
                s_TemplatesById[id] = pointer;
            }
            GameObjectTemplate* template = (GameObjectTemplate*)pointer;
            template->mTypeId.Set(type);
            template->mName.Set(name);
            template->mScale = 1.0f;
            if (IsTrigger(template) && ((GameObjects.TriggerTemplate*)template)->Color == null)
                OwnTriggerColor(template, null);
            return template;
        }

        /// <summary>
        /// A new template under the id with the values and grouped templates of the source.
        /// </summary>
        public static GameObjectTemplate* Template_Copy(GameObjectTemplate* source, Guid id)
        {
            GameObjectTemplate* copy = Template_Create(new string(source->mTypeId.mData), id, string.Empty);
            Buffer.MemoryCopy(source, copy, TemplateSize, TemplateSize);
            s_TemplateRecords[(IntPtr)copy].Children = new List<Guid>(Template_GetChildren(source));
            s_TemplateRecords[(IntPtr)copy].Walls = Template_GetWalls(source);
            s_TemplateRecords[(IntPtr)copy].Intersections = new List<Guid>(Template_GetIntersections(source));
            CopyTemplateValues(source, copy);
            return copy;
        }

        /// <summary>
        /// The template with that id, or null when the engine has none.
        /// </summary>
        public static GameObjectTemplate* Template_Find(Guid id)
        {
            IntPtr pointer;
            return s_TemplatesById.TryGetValue(id, out pointer) ? (GameObjectTemplate*)pointer : null;
        }

        public static Guid Template_GetId(GameObjectTemplate* template)
        {
            TemplateRecord record;
            return s_TemplateRecords.TryGetValue((IntPtr)template, out record) ? record.Id : Guid.Empty;
        }

        public static Guid[] Template_GetChildren(GameObjectTemplate* template)
        {
            TemplateRecord record;
            return s_TemplateRecords.TryGetValue((IntPtr)template, out record) ? record.Children.ToArray() : new Guid[0];
        }

        public static void Template_SetChildren(GameObjectTemplate* template, Guid[] children)
        {
            s_TemplateRecords[(IntPtr)template].Children = new List<Guid>(children);
        }

        /// <summary>
        /// The walls of a wall construction template: the ids of each wall's pieces.
        /// </summary>
        public static List<Guid[]> Template_GetWalls(GameObjectTemplate* template)
        {
            TemplateRecord record;
            return s_TemplateRecords.TryGetValue((IntPtr)template, out record) ? new List<Guid[]>(record.Walls) : new List<Guid[]>();
        }

        public static Guid[] Template_GetIntersections(GameObjectTemplate* template)
        {
            TemplateRecord record;
            return s_TemplateRecords.TryGetValue((IntPtr)template, out record) ? record.Intersections.ToArray() : new Guid[0];
        }

        public static void Template_SetWalls(GameObjectTemplate* template, List<Guid[]> walls, Guid[] intersections)
        {
            s_TemplateRecords[(IntPtr)template].Walls = new List<Guid[]>(walls);
            s_TemplateRecords[(IntPtr)template].Intersections = new List<Guid>(intersections);
        }

        /// <summary>
        /// Reads the bank: each template in it takes the file's values (a template the engine
        /// already has keeps its place). An absent or unreadable bank holds no templates.
        /// </summary>
        public static List<IntPtr> TemplateBank_Load(string file)
        {
            s_ReadBanks.Add(BankKey(file));
            List<IntPtr> templates = new List<IntPtr>();
            List<string[]> rows = System.IO.File.Exists(file.Replace('\\', System.IO.Path.DirectorySeparatorChar)) ? ObjectVisitor_Read(null, file) : null;
            if (rows == null)
                return templates;
            GameObjectTemplate* template = null;
            foreach (string[] row in rows)
            {
                if (row[0] == "Template")
                {
                    template = Template_Create(row[1], new Guid(row[2]), string.Empty);
                    template->mFileName.Set(file);
                    s_TemplateRecords[(IntPtr)template].Children.Clear();
                    s_TemplateRecords[(IntPtr)template].Walls.Clear();
                    s_TemplateRecords[(IntPtr)template].Intersections.Clear();
                    ClearTemplateValues(template);
                    if (row[1] == "terrain")
                        GameObjects.Ext.ForgetTerrain((eoc.TerrainTemplate*)template);
                    templates.Add((IntPtr)template);
                }
                else if (template != null)
                {
                    ReadTemplateRow(template, row);
                }
            }
            foreach (IntPtr pointer in templates)
                RegisterRootTemplate((GameObjectTemplate*)pointer);
            return templates;
        }

        private static readonly HashSet<string> s_ReadBanks = new HashSet<string>();

        private static string BankKey(string file)
        {
            return file.Replace('/', '\\').ToLowerInvariant();
        }

        /// <summary>
        /// Whether the file is a bank of the engine's: one it read, or one its templates are in.
        /// </summary>
        public static bool TemplateBank_Holds(string file)
        {
            if (s_ReadBanks.Contains(BankKey(file)))
                return true;
            foreach (IntPtr pointer in s_TemplateRecords.Keys)
            {
                GameObjectTemplate* template = (GameObjectTemplate*)pointer;
                if (template->mFileName.mData != null && BankKey(new string(template->mFileName.mData)) == BankKey(file))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The templates of a bank the engine keeps for the session (a module's root templates):
        /// read on first use, then the ones it holds, with the changes and templates made since.
        /// </summary>
        public static List<IntPtr> TemplateBank_Get(string file)
        {
            if (!s_ReadBanks.Contains(BankKey(file)))
                return TemplateBank_Load(file);
            List<IntPtr> templates = new List<IntPtr>();
            foreach (IntPtr pointer in s_TemplateRecords.Keys)
            {
                GameObjectTemplate* template = (GameObjectTemplate*)pointer;
                if (template->mFileName.mData != null && BankKey(new string(template->mFileName.mData)) == BankKey(file))
                    templates.Add(pointer);
            }
            return templates;
        }

        /// <summary>
        /// Writes the templates into the bank (the folder is made when missing); the bank is the
        /// engine's from then on, also once none of its templates is left in it.
        /// </summary>
        public static bool TemplateBank_Save(string file, List<IntPtr> templates)
        {
            s_ReadBanks.Add(BankKey(file));
            List<string[]> rows = new List<string[]>();
            foreach (IntPtr pointer in templates)
            {
                GameObjectTemplate* template = (GameObjectTemplate*)pointer;
                template->mFileName.Set(file);
                WriteTemplateRows(template, rows);
                RegisterRootTemplate(template);
            }
            try
            {
                string folder = System.IO.Path.GetDirectoryName(file.Replace('\\', System.IO.Path.DirectorySeparatorChar));
                if (!string.IsNullOrEmpty(folder))
                    System.IO.Directory.CreateDirectory(folder);
            }
            catch (System.IO.IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            return ObjectVisitor_Write(null, file, rows);
        }

        /// <summary>
        /// A template without a root template of its own is a root template: its id finds it.
        /// </summary>
        private static void RegisterRootTemplate(GameObjectTemplate* template)
        {
            if (template->mRootTemplate.mData == null || new string(template->mRootTemplate.mData).Length == 0)
                GlobalTemplateManager.Register(null, Template_GetId(template).ToString(), template);
        }

        private static string Text(FixedString value)
        {
            return value.mData != null ? new string(value.mData) : string.Empty;
        }

        private static string Text(float value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        private static float Float(string value)
        {
            return float.Parse(value, CultureInfo.InvariantCulture);
        }

        private static void WriteTemplateRows(GameObjectTemplate* template, List<string[]> rows)
        {
            TemplateRecord record = s_TemplateRecords[(IntPtr)template];
            string type = Text(template->mTypeId);
            rows.Add(new[] { "Template", type, record.Id.ToString() });
            rows.Add(new[] { "Name", Text(template->mName) });
            rows.Add(new[] { "LevelName", Text(template->mLevelName) });
            rows.Add(new[] { "RootTemplate", Text(template->mRootTemplate) });
            rows.Add(new[] { "VisualID", Text(template->mVisualID) });
            rows.Add(new[] { "PhysicsID", Text(template->mPhysicsID) });
            rows.Add(new[] { "Values", template->mFlags.ToString(CultureInfo.InvariantCulture), template->mGroupID.ToString(CultureInfo.InvariantCulture), template->mAlphaChannels.ToString(CultureInfo.InvariantCulture),
                template->mCastShadow.ToString(), template->mReceiveDecal.ToString(), template->mReflecting.ToString(), template->mShadowProxy.ToString(), template->mAllowReceiveDecalWhenAnimated.ToString(), template->mGlobal.ToString() });
            rows.Add(new[] { "Transform", Text(template->mTranslate.x), Text(template->mTranslate.y), Text(template->mTranslate.z),
                Text(template->mRotate.x), Text(template->mRotate.y), Text(template->mRotate.z), Text(template->mScale) });
            foreach (Guid child in record.Children)
                rows.Add(new[] { "Child", child.ToString() });
            foreach (Guid[] wall in record.Walls)
                rows.Add(new[] { "Wall" }.Concat(wall.Select(piece => piece.ToString())).ToArray());
            foreach (Guid intersection in record.Intersections)
                rows.Add(new[] { "Intersection", intersection.ToString() });
            if (type == "lightProbe")
            {
                LightProbeTemplate* probe = (LightProbeTemplate*)template;
                rows.Add(new[] { "LightProbe", Text(probe->Intensity), Text(probe->Radius), Text(probe->TransitionDistance), probe->InfiniteCapture.ToString(), probe->Enabled.ToString(),
                    ((int)probe->LightProbeType).ToString(CultureInfo.InvariantCulture), ((int)probe->LightProbeShape).ToString(CultureInfo.InvariantCulture), ((int)probe->CaptureType).ToString(CultureInfo.InvariantCulture),
                    Text(probe->Size.x), Text(probe->Size.y), Text(probe->Size.z) });
            }
            else if (type == "character")
            {
                rows.Add(new[] { "Stats", Text(((eoc.CharacterTemplate*)template)->Stats), Text(((eoc.CharacterTemplate*)template)->Equipment) });
            }
            else if (type == "item" || type == "scenery")
            {
                rows.Add(new[] { "Stats", Text(((eoc.ItemTemplate*)template)->Stats), Text(((eoc.ItemTemplate*)template)->EquipmentStats) });
            }
            else if (type == "terrain")
            {
                rows.Add(new[] { "Terrain", Text(((eoc.TerrainTemplate*)template)->TemplateName) });
            }
            else if (type == "LevelTemplate")
            {
                LevelTemplate* level = (LevelTemplate*)template;
                rows.Add(new[] { "SubLevel", Text(level->mSubLevelName), level->mPersistent.ToString(), level->mIsStartingActive.ToString() });
            }
            WriteTemplateValueRows(template, rows);
        }

        private static void ReadTemplateRow(GameObjectTemplate* template, string[] row)
        {
            switch (row[0])
            {
                case "Name": template->mName.Set(row[1]); break;
                case "LevelName": template->mLevelName.Set(row[1]); break;
                case "RootTemplate": template->mRootTemplate.Set(row[1]); break;
                case "VisualID": template->mVisualID.Set(row[1]); break;
                case "PhysicsID": template->mPhysicsID.Set(row[1]); break;
                case "Values":
                    template->mFlags = uint.Parse(row[1], CultureInfo.InvariantCulture);
                    template->mGroupID = uint.Parse(row[2], CultureInfo.InvariantCulture);
                    template->mAlphaChannels = int.Parse(row[3], CultureInfo.InvariantCulture);
                    template->mCastShadow = bool.Parse(row[4]);
                    template->mReceiveDecal = bool.Parse(row[5]);
                    template->mReflecting = bool.Parse(row[6]);
                    template->mShadowProxy = bool.Parse(row[7]);
                    template->mAllowReceiveDecalWhenAnimated = bool.Parse(row[8]);
                    template->mGlobal = bool.Parse(row[9]);
                    break;
                case "Transform":
                    template->mTranslate = new Vector3 { x = Float(row[1]), y = Float(row[2]), z = Float(row[3]) };
                    template->mRotate = new Vector3 { x = Float(row[4]), y = Float(row[5]), z = Float(row[6]) };
                    template->mScale = Float(row[7]);
                    break;
                case "Child":
                    s_TemplateRecords[(IntPtr)template].Children.Add(new Guid(row[1]));
                    break;
                case "Wall":
                    s_TemplateRecords[(IntPtr)template].Walls.Add(row.Skip(1).Select(piece => new Guid(piece)).ToArray());
                    break;
                case "Intersection":
                    s_TemplateRecords[(IntPtr)template].Intersections.Add(new Guid(row[1]));
                    break;
                case "SubLevel":
                    ((LevelTemplate*)template)->mSubLevelName.Set(row[1]);
                    ((LevelTemplate*)template)->mPersistent = bool.Parse(row[2]);
                    ((LevelTemplate*)template)->mIsStartingActive = bool.Parse(row[3]);
                    break;
                case "Terrain":
                    ((eoc.TerrainTemplate*)template)->TemplateName.Set(row[1]);
                    break;
                case "LightProbe":
                    LightProbeTemplate* probe = (LightProbeTemplate*)template;
                    probe->Intensity = Float(row[1]);
                    probe->Radius = Float(row[2]);
                    probe->TransitionDistance = Float(row[3]);
                    probe->InfiniteCapture = bool.Parse(row[4]);
                    probe->Enabled = bool.Parse(row[5]);
                    probe->LightProbeType = (ELightProbeType)int.Parse(row[6], CultureInfo.InvariantCulture);
                    probe->LightProbeShape = (ELightProbeShape)int.Parse(row[7], CultureInfo.InvariantCulture);
                    probe->CaptureType = (ELightProbeCaptureType)int.Parse(row[8], CultureInfo.InvariantCulture);
                    probe->Size = new Vector3 { x = Float(row[9]), y = Float(row[10]), z = Float(row[11]) };
                    break;
                case "Stats":
                    // Characters and items keep their stats entry right after the game object template,
                    // then a character's equipment or an item's equipment stats.
                    ((eoc.ItemTemplate*)template)->Stats.Set(row[1]);
                    if (row.Length > 2)
                        ((eoc.ItemTemplate*)template)->EquipmentStats.Set(row[2]);
                    break;
                default:
                    ReadTemplateValueRow(template, row);
                    break;
            }
        }
    }
}
