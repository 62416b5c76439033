/*
 * Loads and saves the loaded level's settings in an XML file: attributes and ArenaMode child
 * elements on a LevelData root. Each property-change hook calls OnChanged, which queues at most
 * one LevelDataSaveTask with the save service. Save and a successful Reload remove that task, so
 * the next change queues a fresh one. The m_Loading flag is set while Reload assigns properties,
 * so reading the file never queues a save. The base class's save, load, checkout and
 * bound-regeneration requests are routed to Save, Reload, Checkout and GenerateBounds.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using AlnoTix;
using BelraLor;
using EoCPluginCSharp;

namespace EoCPlugin
{
    /// <summary>
    /// The settings of the loaded level (arena modes, game master level, bounds, bound trigger,
    /// name, shroud, atmosphere), kept in the level's LevelData.xml. A change adds a save task;
    /// the save service writes the file, and cancelling reloads it.
    /// </summary>
    public class LevelData : EoCPluginCSharp.LevelData.LevelData
    {
        public const string FileName = "LevelData.xml";

        /// <summary>
        /// Path given by the caller; OnChanged queues nothing when it is null.
        /// </summary>
        private readonly string m_File;
        /// <summary>
        /// The one pending save task, or null when none is queued.
        /// </summary>
        private LevelDataSaveTask m_SaveTask;
        private bool m_Loading;

        public LevelData(string file)
        {
            m_File = file;
            Reload();
        }

        public string File
        {
            get { return m_File; }
        }

        /// <summary>
        /// Reads the file (a missing file leaves the defaults) and drops the pending save task.
        /// </summary>
        public bool Reload()
        {
            m_Loading = true;
            try
            {
                ArenaLevelSettingList settings = new ArenaLevelSettingList();
                // With no file, only ArenaLevelSettings is reset to an empty list; the other
                // properties keep their values.
                if (System.IO.File.Exists(m_File))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(m_File);
                    XmlElement root = doc.DocumentElement;
                    foreach (XmlElement mode in root.GetElementsByTagName("ArenaMode"))
                    {
                        ArenaLevelSetting setting;
                        // An ArenaMode whose text ArenaLevelSetting.TryParse rejects is skipped
                        // without a message.
                        if (ArenaLevelSetting.TryParse(mode.InnerText, out setting))
                            settings.Add(setting);
                    }
                    IsGameMasterLevel = ReadBool(root, "IsGameMasterLevel");
                    LevelBoundsMin = ReadVector(root, "LevelBoundsMin");
                    LevelBoundsMax = ReadVector(root, "LevelBoundsMax");
                    LevelTemplateBoundTrigger = ReadGuid(root, "LevelTemplateBoundTrigger");
                    LevelName = root.GetAttribute("LevelName");
                    HideShroud = ReadBool(root, "HideShroud");
                    AtmosphereId = ReadGuid(root, "AtmosphereId");
                }
                ArenaLevelSettings = settings;
            }
            catch (XmlException ex)
            {
                // On an XmlException the error is posted and false is returned. Because this
                // return comes before RemoveSaveTask, any pending save task stays queued. The
                // finally block still clears m_Loading.
                ToolFramework.Instance.MessageService.PostErrorMessage("Can't read " + m_File + ": " + ex.Message);
                return false;
            }
            finally
            {
                m_Loading = false;
            }
            RemoveSaveTask();
            return true;
        }

        public bool Save()
        {
            // Nothing is written unless the file access scope reports CanSave; in that case the
            // pending save task is also kept.
            using (ScopedFileAccess access = new ScopedFileAccess(m_File, true, true))
            {
                if (!access.CanSave)
                {
                    ToolFramework.Instance.MessageService.PostErrorMessage("Can't save " + m_File);
                    return false;
                }
                XmlDocument doc = new XmlDocument();
                XmlElement root = doc.CreateElement("LevelData");
                doc.AppendChild(root);
                foreach (ArenaLevelSetting setting in ArenaLevelSettings)
                {
                    XmlElement mode = doc.CreateElement("ArenaMode");
                    mode.InnerText = setting.ToString();
                    root.AppendChild(mode);
                }
                // bool.ToString writes True or False, which bool.TryParse in ReadBool reads back
                // regardless of case.
                root.SetAttribute("IsGameMasterLevel", IsGameMasterLevel.ToString());
                root.SetAttribute("LevelBoundsMin", WriteVector(LevelBoundsMin));
                root.SetAttribute("LevelBoundsMax", WriteVector(LevelBoundsMax));
                root.SetAttribute("LevelTemplateBoundTrigger", LevelTemplateBoundTrigger.ToString());
                root.SetAttribute("LevelName", LevelName ?? string.Empty);
                root.SetAttribute("HideShroud", HideShroud.ToString());
                root.SetAttribute("AtmosphereId", AtmosphereId.ToString());
                // The level's folder is created first, so saving a level that has no folder yet
                // still works.
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(m_File)));
                doc.Save(m_File);
            }
            RemoveSaveTask();
            return true;
        }

        public bool Checkout()
        {
            return AlnoTix.FileAccess.Instance.PrepareForSave(m_File, true);
        }

        /// <summary>
        /// The bounds of the level are those of its AI grid.
        /// </summary>
        public bool GenerateBounds()
        {
            AiGridManager grid = AiGridManager.Instance;
            // An empty AI grid leaves the bounds unchanged and returns false.
            if (grid.Width <= 0 || grid.Height <= 0)
                return false;
            // The minimum corner is the negated cell that ToCellX and ToCellZ give for coordinate
            // 0, scaled by CellSize. The maximum corner adds the grid's width and height in cells.
            // For example, with ToCellX(0) = 10, CellSize 0.5 and Width 40, minX is -5 and maxX is
            // -5 + 20 = 15. Both corners have Y = 0.
            float minX = -grid.ToCellX(0f) * AiGridManager.CellSize;
            float minZ = -grid.ToCellZ(0f) * AiGridManager.CellSize;
            LevelBoundsMin = new Vector3(minX, 0f, minZ);
            LevelBoundsMax = new Vector3(minX + grid.Width * AiGridManager.CellSize, 0f, minZ + grid.Height * AiGridManager.CellSize);
            return true;
        }

        private void OnChanged()
        {
            // Changes made during Reload, with no file, or while a task is already queued add
            // nothing, so one task covers any number of edits. If no SaveService is found, the
            // change is not queued.
            if (m_Loading || m_File == null || m_SaveTask != null)
                return;
            SaveService saveService = ToolFramework.Instance.ServiceManagerInstance.GetService<SaveService>();
            if (saveService != null)
            {
                m_SaveTask = new LevelDataSaveTask(this);
                m_SaveTask.Info = "Level data: " + m_File;
                saveService.AddSaveTask(m_SaveTask);
            }
        }

        private void RemoveSaveTask()
        {
            if (m_SaveTask != null)
            {
                SaveService saveService = ToolFramework.Instance.ServiceManagerInstance.GetService<SaveService>();
                if (saveService != null)
                    saveService.RemoveSaveTask(m_SaveTask);
                // Cleared even when no SaveService is found, so a later change can queue again.
                m_SaveTask = null;
            }
        }

        private static bool ReadBool(XmlElement element, string name)
        {
            bool value;
            // A missing or unparsable attribute reads as false, and a missing or unparsable Guid
            // in ReadGuid reads as Guid.Empty.
            return bool.TryParse(element.GetAttribute(name), out value) && value;
        }

        private static Guid ReadGuid(XmlElement element, string name)
        {
            Guid value;
            return Guid.TryParse(element.GetAttribute(name), out value) ? value : Guid.Empty;
        }

        private static Vector3 ReadVector(XmlElement element, string name)
        {
            // The text is split on single spaces and needs exactly three parts, as WriteVector
            // produces, for example "1.5 0 -2". A missing attribute gives one part and so
            // Vector3.Zero.
            string[] parts = element.GetAttribute(name).Split(' ');
            if (parts.Length != 3)
                return Vector3.Zero;
            return new Vector3(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
        }

        private static string WriteVector(Vector3 vector)
        {
            // The invariant culture keeps a dot as the decimal separator, so ReadVector parses the
            // file the same way under any system locale.
            return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", vector.X, vector.Y, vector.Z);
        }

        protected override void OnArenaLevelSettingsChanged() { OnChanged(); }
        /// <summary>
        /// Save does not write arena players or characters, so changes to them queue no save.
        /// </summary>
        protected override void OnArenaPlayersChanged() { }
        protected override void OnArenaCharactersChanged() { }
        protected override void OnIsGameMasterLevelChanged() { OnChanged(); }
        protected override void OnLevelBoundsMinChanged() { OnChanged(); }
        protected override void OnLevelBoundsMaxChanged() { OnChanged(); }
        protected override void OnLevelTemplateBoundTriggerChanged() { OnChanged(); }
        protected override void OnLevelNameChanged() { OnChanged(); }
        protected override void OnHideShroudChanged() { OnChanged(); }
        protected override void OnAtmosphereIdChanged() { OnChanged(); }
        protected override void DoSave() { Save(); }
        protected override void DoLoad() { Reload(); }
        protected override void DoCheckout() { Checkout(); }
        protected override void DoRegenerateBounds() { GenerateBounds(); }
    }
}
