/*
 * Holds the editor's general switches as auto-properties, grouped in a property grid by their
 * Category attributes, and stores them with XmlSerializer. The static Load is the entry point: it
 * fills an instance from the file, or uses the defaults when the file is absent, and then records
 * the path. The instance Load and Save reuse that recorded path.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;

namespace AlnoTix
{
    /// <summary>
    /// The editor's general settings (version control connection and cache options), stored as
    /// XML and edited in the preferences dialog.
    /// </summary>
    public class Configuration : ISettingsObject
    {
        [Category("Perforce")]
        public bool UseP4 { get; set; }

        [Category("Perforce")]
        public string Server { get; set; }

        [Category("Perforce")]
        public string User { get; set; }

        [Category("Perforce")]
        public string Workspace { get; set; }

        [Category("Perforce"), PasswordPropertyText(true)]
        public string Password { get; set; }

        [Category("Version Control")]
        public bool UseMinimalChecks { get; set; }

        [Category("Version Control")]
        public bool DisplayExtraInfo { get; set; }

        [Category("Caches")]
        public bool LoadLevelCache { get; set; }

        [Category("Caches")]
        public bool LoadModuleCache { get; set; }

        [Category("AI Grid")]
        public bool AutoReloadAIGrid { get; set; }

        /// <summary>
        /// XmlIgnore keeps Name and FileName out of the stored XML, and Browsable(false) hides them
        /// from the grid.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public string Name { get { return "Configuration"; } }

        /// <summary>
        /// Save and the instance Load both use this path, so it must be set first; the static Load
        /// always sets it.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public string FileName { get; set; }

        /// <summary>
        /// Reads the settings from the file; a missing file gives the defaults, saved to that file
        /// later.
        /// </summary>
        public static Configuration Load(string fileName)
        {
            Configuration configuration = null;
            if (File.Exists(fileName))
            {
                using (FileStream stream = File.OpenRead(fileName))
                {
                    // XmlSerializer throws on malformed XML rather than returning null, and
                    // nothing here catches that.
                    configuration = (Configuration)new XmlSerializer(typeof(Configuration)).Deserialize(stream);
                }
            }
            if (configuration == null)
            {
                configuration = new Configuration();
            }
            configuration.FileName = fileName;
            return configuration;
        }

        /// <summary>
        /// Returns a new object read from disk instead of refreshing this one, so unsaved changes
        /// on this instance are not carried over.
        /// </summary>
        public ISettingsObject Load()
        {
            return Load(FileName);
        }

        public void Save()
        {
            // File.Create truncates an existing file, so the whole file is rewritten from the
            // current property values.
            using (FileStream stream = File.Create(FileName))
            {
                new XmlSerializer(typeof(Configuration)).Serialize(stream, this);
            }
        }
    }
}
