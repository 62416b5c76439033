/*
 * Holds the stats editor's configuration in a single, lazily created instance: the paths of the
 * enumeration and definition files, user settings, and the main window and docking layout. Load
 * reads enumerations, then stat object definitions, then user settings, so the path properties
 * must be set beforehand. SaveUserSettings and SaveLayout each replace only their own elements in
 * the editor config document obtained from the base class, then rewrite the whole file, so both
 * parts live side by side in one file. LoadLayout reads the window size and state back and
 * restores the docking layout. If the stored file cannot be read, it falls back to the default
 * config content.
 */
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using BelraLor;
using BelraLor.IO;
using AlnoTix;
using Stats.StatsDataModel.Stats.Definitions;
using Stats.StatsDataModel.Stats.Types.Enumeration;
using Stats.StatsEditor.Properties;
using UiLibrary;
using Xceed.Wpf.AvalonDock.Layout.Serialization;
using DockingManager = UiLibrary.MVVM.Controls.DockingManager;
using File = BelraLor.IO.File;
using FileAccess = System.IO.FileAccess;
using Path = BelraLor.Path;

namespace Stats.StatsEditor
{
    /// <summary>
    /// Object that manage all user configs
    /// </summary>
    class SettingsManager : UiLibrary.SettingsManager
    {
        #region Constants

        /// <summary>
        /// SaveLayout writes these element and attribute names and LoadLayout reads them, so
        /// renaming one breaks reading of config files already saved.
        /// </summary>
        private const string WindowDimensionsTag = "window_state";
        private const string HeightTag = "height";
        private const string WidthTag = "width";
        private const string StateTag = "state";

        #endregion

        #region Fields

        /// <summary>
        /// Stays null until Instance is first read.
        /// </summary>
        private static SettingsManager s_Instance;

        #endregion

        #region Properties

        /// <summary>
        /// Path to Enumerations.xml
        /// </summary>
        public string EnumerationsPath { get; set; }

        /// <summary>
        /// Path to EnumerationsClassic.xml
        /// </summary>
        public string EnumerationsClassicPath { get; set; }

        /// <summary>
        /// Path to StatObjectDefinitions.sod
        /// </summary>
        public string StatObjectDefinitionsPath { get; set; }

        /// <summary>
        /// Path to StatObjectDefinitionsClassic.sod
        /// </summary>
        public string StatObjectDefinitionsClassicPath { get; set; }

        /// <summary>
        /// StatsEditorPlugin.InitializePaths sets this to a bare file name, not to a combined path.
        /// </summary>
        public string StatObjectDefinitionLocalParametersPath { get; set; }

        /// <summary>
        /// User configuration
        /// </summary>
        public UserSettings UserConfig { get; set; }
        /// <summary>
        /// Instance of SettingsManager
        /// </summary>
        public static SettingsManager Instance
        {
            // The constructor is private, so this getter is the only way to get an instance, and
            // every caller shares the same one.
            get { return s_Instance ?? (s_Instance = new SettingsManager()); }
        }

        /// <summary>
        /// Height of editor's main window
        /// </summary>
        public double MainWindowHeight { get; set; } = -1;

        /// <summary>
        /// Width of editor's main window
        /// </summary>
        public double MainWindowWidth { get; set; } = -1;

        /// <summary>
        /// Window state of editor's main window
        /// </summary>
        public WindowState MainWindowState { get; set; }

        #region Docking

        /// <summary>
        /// SaveLayout serializes this manager's layout and LoadLayout restores into it, so it is
        /// expected to be assigned before either call.
        /// </summary>
        public DockingManager DockingManager { get; set; }

        #endregion

        #endregion


        /// <summary>
        /// Private constructor
        /// </summary>
        private SettingsManager() : base(Path.Combine(AlnoTix.FileAccess.ConfigFileFolder, "StatsEditorConfig.xml"))
        {
            // A fresh UserSettings exists from the start, so SaveUserSettings has something to
            // write even when LoadUserSettings found no root node.
            UserConfig = new UserSettings();
        }

        /// <summary>
        /// Enumerations are loaded before definitions, and user settings come last.
        /// </summary>
        public void Load()
        {
            ReloadEnumerations();

            ReloadDefinition();

            LoadUserSettings();
        }

        /// <summary>
        /// Reload StatObjectDefinition configuration file
        /// </summary>
        public void ReloadDefinition()
        {
            XDocument doc;
            // FileMode.Open needs an existing file. The stream is closed before the parsed root is
            // handed to the definition manager.
            using (FileStream statObjectDefinitionFile = File.Open(StatObjectDefinitionsPath, FileMode.Open, FileAccess.Read))
            {
                doc = XDocument.Load(statObjectDefinitionFile);
            }
            // A document without a root leaves the definitions already in the manager untouched.
            if (doc.Root != null)
                StatObjectDefinitionManager.Instance.Load(doc.Root);
        }

        /// <summary>
        /// Reload Enumerations configuration file
        /// </summary>
        public void ReloadEnumerations()
        {
            XDocument doc;
            // Same pattern as ReloadDefinition, but reading EnumerationsPath into the enumeration
            // manager.
            using (FileStream statObjectDefinitionFile = File.Open(EnumerationsPath, FileMode.Open, FileAccess.Read))
            {
                doc = XDocument.Load(statObjectDefinitionFile);
            }
            if (doc.Root != null)
                EnumerationManager.Instance.Load(doc.Root);
        }

        /// <summary>
        /// Load User configuration from config file
        /// </summary>
        public void LoadUserSettings()
        {
            XElement rootNode = LoadRootNode();
            // Without a root node, UserConfig keeps whatever values it already holds.
            if (rootNode != null)
                UserConfig.LoadFromXml(rootNode);
        }

        /// <summary>
        /// Save User configuration to config file
        /// </summary>
        public void SaveUserSettings()
        {
            var doc = GetDocument();
            XElement rootNode = GetRootNode(doc);

            // The old element is removed first, so repeated saves keep a single user settings
            // section instead of piling up copies.
            rootNode.Element("UserSettings")?.Remove();
            rootNode.Add(UserConfig.SaveAsXml());

            // FileMode.Create truncates an existing file, so the whole document, including the
            // layout part, is rewritten.
            using (FileStream efd = File.Open(EditorConfigFileName, FileMode.Create, FileAccess.Write))
            {
                doc.Save(efd);
            }
        }

        /// <summary>
        /// Save user configuration of editor's layout
        /// </summary>
        public void SaveLayout()
        {
            var doc = GetDocument();
            XElement rootNode = GetRootNode(doc);

            var dockingHolder = new XmlLayoutSerializer(DockingManager);
            using (var ms = new MemoryStream())
            {
                dockingHolder.Serialize(ms);
                // The serializer leaves the stream positioned at its end. Rewinding lets
                // XDocument.Load read the layout from the start.
                ms.Position = 0;

                rootNode.Element("subwindows_location")?.Remove();

                XElement subWindowsLocations = XDocument.Load(ms).Root;
                // The serialized layout root is nested inside subwindows_location.
                // DeserializeLayout reads back the first child of that element.
                rootNode.Add(new XElement("subwindows_location", subWindowsLocations));

                rootNode.Element(WindowDimensionsTag)?.Remove();
                // The state enum is written by name, and height and width as numbers. LoadLayout
                // parses these with Enum.Parse and the invariant culture, so they round-trip.
                rootNode.Add(new XElement(WindowDimensionsTag, 
                    new XAttribute(StateTag, MainWindowState), 
                    new XAttribute(HeightTag, MainWindowHeight),  
                    new XAttribute(WidthTag, MainWindowWidth))); 
            }

            using (FileStream efd = File.Open(EditorConfigFileName, FileMode.Create, FileAccess.Write))
            {
                doc.Save(efd);
            }
        }

        /// <summary>
        /// Load previously saved layout
        /// </summary>
        /// <returns>True if loading succeded, otherwise False</returns>
        public bool LoadLayout()
        {
            // On first run there is no config file, so the default content is written before
            // reading it.
            if (!File.Exists(EditorConfigFileName))
            {
                File.WriteAllText(EditorConfigFileName, Resources.DefaultConfigFileContent);
            }

            XElement rootNode = LoadRootNode();

            try
            {
                XElement windowDimension = rootNode.Element(WindowDimensionsTag);
                if (windowDimension != null)
                {
                    // A missing height, width or state attribute makes Parse throw and sends
                    // control to the catch block. Without a window_state element, the size stays
                    // at its default of -1 and the state keeps its current value.
                    MainWindowHeight = double.Parse(windowDimension.Attribute(HeightTag)?.Value, System.Globalization.CultureInfo.InvariantCulture);
                    MainWindowWidth = double.Parse(windowDimension.Attribute(WidthTag)?.Value, System.Globalization.CultureInfo.InvariantCulture);
                    MainWindowState = (WindowState) System.Enum.Parse(typeof (WindowState), windowDimension.Attribute(StateTag)?.Value);
                }
                // Errors thrown while deserializing the docking layout also lead to the fallback
                // below.
                return DeserializeLayout(DockingManager, rootNode);
            }
            catch (System.Exception)
            {
                // Delete old config file and load default one
                File.Delete(EditorConfigFileName);
                // The fallback is tried once. An exception from this second attempt reaches the
                // caller. Any window values parsed before the first failure are kept.
                File.WriteAllText(EditorConfigFileName, Resources.DefaultConfigFileContent);
                rootNode = LoadRootNode();

                return DeserializeLayout(DockingManager, rootNode);
            }
        }

        /// <summary>
        /// Returns false when there is no root node or no saved layout under subwindows_location.
        /// Returns true after the docking manager has been restored from it.
        /// </summary>
        private bool DeserializeLayout(DockingManager dockingManager, XElement rootNode)
        {
            if (rootNode != null)
            {
                // Only the first child is used, matching the single layout root that SaveLayout
                // nests there.
                XElement node = rootNode.Element("subwindows_location")?.Elements().FirstOrDefault();

                if (node == null)
                    return false;

                var dockingHolder = new XmlLayoutSerializer(dockingManager);

                using (var ms = new MemoryStream())
                {
                    node.Save(ms);
                    // Rewound so the serializer reads the element just written to the stream.
                    ms.Position = 0;
                    dockingHolder.Deserialize(ms);
                }

                return true;
            }
            return false;
        }

    }
}
