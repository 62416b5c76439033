/*
 * Moves a mod's settings between memory and ModSettings.xml. ModSettings holds the values and two
 * dependency lists. Load and Save map the values to root attributes, and the lists to
 * ModDependency or DataDependency children with Name and Order. ModBackend finds the active mod's
 * folder and loads or saves its settings as ActiveSettings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using AlnoTix;
using DortaLor;

namespace EoCPlugin
{
    /// <summary>
    /// A mod or data pack the mod depends on, with its place in the load order.
    /// </summary>
    public class ModDependency
    {
        public ModDependency(string name, int order)
        {
            Name = name;
            Order = order;
        }

        public string Name { get; set; }

        public int Order { get; set; }
    }

    /// <summary>
    /// The settings of a mod that the project settings dialog edits: title, description,
    /// version ("major;minor;revision;build"), author, startup and menu level, player count and
    /// the mods and data packs it depends on, kept in the mod's ModSettings.xml.
    /// </summary>
    public class ModSettings
    {
        public const string FileName = "ModSettings.xml";

        private readonly List<ModDependency> m_ModDependencies = new List<ModDependency>();
        private readonly List<ModDependency> m_DataDependencies = new List<ModDependency>();

        /// <summary>
        /// These defaults last only until a file is read, because Load overwrites each text value
        /// with its attribute. A file without Version therefore leaves Version empty, not
        /// "1;0;0;0". NumPlayers keeps 2 unless the file holds a valid integer.
        /// </summary>
        public ModSettings()
        {
            Title = string.Empty;
            Description = string.Empty;
            Version = "1;0;0;0";
            Author = string.Empty;
            StartupLevel = string.Empty;
            MenuLevel = string.Empty;
            NumPlayers = 2;
        }

        public string Title { get; set; }
        public string Description { get; set; }
        public string Version { get; set; }
        public string Author { get; set; }
        public string StartupLevel { get; set; }
        public string MenuLevel { get; set; }
        public int NumPlayers { get; set; }

        public List<ModDependency> ModDependencies
        {
            get { return m_ModDependencies; }
        }

        public List<ModDependency> DataDependencies
        {
            get { return m_DataDependencies; }
        }

        public void CleanModDependencies()
        {
            m_ModDependencies.Clear();
        }

        public void CleanDataDependencies()
        {
            m_DataDependencies.Clear();
        }

        /// <summary>
        /// Entries are appended as given, and nothing merges duplicates or renumbers Order.
        /// </summary>
        public void AddModDependency(ModDependency dependency)
        {
            m_ModDependencies.Add(dependency);
        }

        public void AddDataDependency(ModDependency dependency)
        {
            m_DataDependencies.Add(dependency);
        }

        public static ModSettings Load(string file)
        {
            ModSettings settings = new ModSettings();
            // A missing file yields the defaults, not an error.
            if (!File.Exists(file))
                return settings;
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            XmlElement root = doc.DocumentElement;
            settings.Title = root.GetAttribute("Title");
            settings.Description = root.GetAttribute("Description");
            settings.Version = root.GetAttribute("Version");
            settings.Author = root.GetAttribute("Author");
            settings.StartupLevel = root.GetAttribute("StartupLevel");
            settings.MenuLevel = root.GetAttribute("MenuLevel");
            int numPlayers;
            if (int.TryParse(root.GetAttribute("NumPlayers"), NumberStyles.Integer, CultureInfo.InvariantCulture, out numPlayers))
                settings.NumPlayers = numPlayers;
            foreach (XmlElement element in root.ChildNodes)
            {
                // Order is parsed before the element name is checked. Every child element must
                // therefore carry an integer Order or int.Parse throws. Elements with other names
                // are then dropped.
                ModDependency dependency = new ModDependency(element.GetAttribute("Name"), int.Parse(element.GetAttribute("Order"), CultureInfo.InvariantCulture));
                if (element.Name == "ModDependency")
                    settings.AddModDependency(dependency);
                else if (element.Name == "DataDependency")
                    settings.AddDataDependency(dependency);
            }
            // Both lists end sorted by Order, so orders 3, 1, 2 load as 1, 2, 3. List.Sort is not
            // stable, so entries with equal Order may swap.
            settings.m_ModDependencies.Sort((a, b) => a.Order.CompareTo(b.Order));
            settings.m_DataDependencies.Sort((a, b) => a.Order.CompareTo(b.Order));
            return settings;
        }

        public void Save(string file)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("ModSettings");
            doc.AppendChild(root);
            root.SetAttribute("Title", Title ?? string.Empty);
            root.SetAttribute("Description", Description ?? string.Empty);
            root.SetAttribute("Version", Version ?? string.Empty);
            root.SetAttribute("Author", Author ?? string.Empty);
            root.SetAttribute("StartupLevel", StartupLevel ?? string.Empty);
            root.SetAttribute("MenuLevel", MenuLevel ?? string.Empty);
            // The invariant culture makes the number read back the same under any system locale.
            root.SetAttribute("NumPlayers", NumPlayers.ToString(CultureInfo.InvariantCulture));
            // Mod dependencies are written before data dependencies, each in list order with its
            // Order as stored.
            AddDependencies(doc, root, "ModDependency", m_ModDependencies);
            AddDependencies(doc, root, "DataDependency", m_DataDependencies);
            // No folder is created here; SaveCurrentModSettings creates it first.
            doc.Save(file);
        }

        private static void AddDependencies(XmlDocument doc, XmlElement root, string name, List<ModDependency> dependencies)
        {
            foreach (ModDependency dependency in dependencies)
            {
                XmlElement element = doc.CreateElement(name);
                element.SetAttribute("Name", dependency.Name ?? string.Empty);
                element.SetAttribute("Order", dependency.Order.ToString(CultureInfo.InvariantCulture));
                root.AppendChild(element);
            }
        }
    }

    /// <summary>
    /// Reads and writes the settings of the active mod (ModSettings.xml in its folder under Mods).
    /// </summary>
    public class ModBackend
    {
        /// <summary>
        /// The instance is created with the class, so Instance never returns null.
        /// </summary>
        private static readonly ModBackend s_Instance = new ModBackend();

        private ModSettings m_ActiveSettings = new ModSettings();

        public static ModBackend Instance
        {
            get { return s_Instance; }
        }

        public ModSettings ActiveSettings
        {
            get { return m_ActiveSettings; }
            set { m_ActiveSettings = value; }
        }

        /// <summary>
        /// The folder of the active mod; empty while no mod is active.
        /// </summary>
        public string GetModFolder()
        {
            MModule mod = FrameworkPlugin.MModManager != null ? FrameworkPlugin.MModManager.ActiveMod : null;
            if (mod == null)
                return string.Empty;
            // The path joins the game data path (empty when null), the mod intermediate path and
            // the mod's folder, then replaces backslashes with forward slashes.
            return Path.Combine(ToolFramework.Instance.GameDataPath ?? string.Empty, LevelObject.s_ModIntermediatePath, mod.Folder).Replace("\\", "/");
        }

        public bool LoadCurrentModSettings()
        {
            string folder = GetModFolder();
            if (folder.Length == 0)
                return false;
            // A missing file still returns true and replaces the active settings with defaults;
            // only a missing active mod returns false.
            m_ActiveSettings = ModSettings.Load(Path.Combine(folder, ModSettings.FileName));
            return true;
        }

        public bool SaveCurrentModSettings()
        {
            string folder = GetModFolder();
            if (folder.Length == 0)
                return false;
            string file = Path.Combine(folder, ModSettings.FileName);
            // When ScopedFileAccess reports CanSave false, nothing is written and false is
            // returned. The folder is created inside the scope so that a mod without one can still
            // be saved.
            using (ScopedFileAccess access = new ScopedFileAccess(file, true, true))
            {
                if (!access.CanSave)
                    return false;
                Directory.CreateDirectory(folder);
                m_ActiveSettings.Save(file);
            }
            return true;
        }
    }
}
