using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// The level's named atmosphere settings: the one being edited is the engine's current
    /// atmosphere, the others are kept here; all are saved to and loaded from the level's
    /// Atmospheres.xml.
    /// </summary>
    public partial class MAtmosphereManager
    {
        /// <summary>
        /// A change of the atmosphere's values; its undo and redo show the atmosphere it changed
        /// again (and change nothing once the atmospheres have been read again) and are saved as
        /// the change is.
        /// </summary>
        private class AtmosphereOperation : PropertyOperation
        {
            private readonly MAtmosphereManager m_Manager;
            private readonly string m_Atmosphere;
            private readonly int m_Clears;

            public AtmosphereOperation(MAtmosphereManager manager, string propertyName, object newValue, object originalValue)
                : base(manager, propertyName, newValue, originalValue)
            {
                m_Manager = manager;
                m_Atmosphere = manager.CurrentAtmosphere;
                m_Clears = manager.m_Clears;
            }

            public override void Undo()
            {
                if (m_Clears != m_Manager.m_Clears)
                    return;
                m_Manager.SetTargetAtmosphere(m_Atmosphere);
                base.Undo();
                m_Manager.AddSaveTask();
            }

            public override void Redo()
            {
                if (m_Clears != m_Manager.m_Clears)
                    return;
                m_Manager.SetTargetAtmosphere(m_Atmosphere);
                base.Redo();
                m_Manager.AddSaveTask();
            }
        }

        private readonly Dictionary<string, ls.Atmosphere> m_Atmospheres = new Dictionary<string, ls.Atmosphere>();
        private readonly List<string> m_AtmosphereNames = new List<string>();
        private string m_CurrentAtmosphere;
        private bool m_CShadowVisualize;
        private int m_Clears;

        public int AtmosphereCount
        {
            get { return m_AtmosphereNames.Count; }
        }

        public IList<string> AtmosphereNames
        {
            get { return m_AtmosphereNames; }
        }

        public string CurrentAtmosphere
        {
            get { return m_CurrentAtmosphere; }
        }

        /// <summary>
        /// Shows the shadow cascades in the view; a viewing aid that is not saved.
        /// </summary>
        public bool CShadowVisualize
        {
            get { return m_CShadowVisualize; }
            set { m_CShadowVisualize = value; }
        }

        private unsafe ls.AtmosphereManager* Native
        {
            get { return ls.AtmosphereManager.GetManager(m_Api == null ? null : m_Api->mAppModule); }
        }

        private unsafe void SetColor(float* channels, System.Drawing.Color color)
        {
            channels[0] = color.R / 255.0f;
            channels[1] = color.G / 255.0f;
            channels[2] = color.B / 255.0f;
            RefreshPanel(false);
            Native->mCurrentAtmosphere.forceFading(0.000001f, true);
        }

        private static void SetString(ref ls.STDString target, string value)
        {
            target.assign(value);
        }

        /// <summary>
        /// Adds an atmosphere with default settings and makes it the one edited; a name already
        /// used is ignored.
        /// </summary>
        public unsafe void AddNewAtmosphere(string name)
        {
            if (string.IsNullOrEmpty(name) || m_AtmosphereNames.Contains(name))
                return;
            StoreCurrent();
            m_AtmosphereNames.Add(name);
            m_Atmospheres[name] = default(ls.Atmosphere);
            Native->mAtmospheres.mCount = m_AtmosphereNames.Count;
            m_CurrentAtmosphere = null;
            SetTargetAtmosphere(name);
            AddSaveTask();
            RefreshPanel(true);
        }

        private unsafe void StoreCurrent()
        {
            if (m_CurrentAtmosphere != null)
                m_Atmospheres[m_CurrentAtmosphere] = Native->mCurrentAtmosphere;
        }

        /// <summary>
        /// Makes the named atmosphere the one shown and edited; the edited one keeps its values.
        /// </summary>
        public unsafe void SetTargetAtmosphere(string name)
        {
            ls.Atmosphere values;
            if (name == m_CurrentAtmosphere || !m_Atmospheres.TryGetValue(name, out values))
                return;
            StoreCurrent();
            Native->mCurrentAtmosphere = values;
            m_CurrentAtmosphere = name;
            Native->mCurrentAtmosphere.forceFading(0.000001f, true);
            RefreshPanel(false);
        }

        /// <summary>
        /// The settings that are saved: every readable and writable property of a plain value.
        /// </summary>
        private IEnumerable<PropertyInfo> SavedProperties()
        {
            foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanRead || !property.CanWrite || property.GetIndexParameters().Length > 0 || property.Name == "CShadowVisualize")
                    continue;
                Type type = property.PropertyType;
                if (type == typeof(float) || type == typeof(bool) || type == typeof(string) || type == typeof(System.Drawing.Color))
                    yield return property;
            }
        }

        private static string AtmospheresFile
        {
            get { return System.IO.Path.Combine(ToolFramework.Instance.LevelPathToSaveTo ?? string.Empty, "Atmospheres.xml"); }
        }

        /// <summary>
        /// Saves to the level's file; what is saved needs no save task any more.
        /// </summary>
        public bool Save()
        {
            if (!Save(AtmospheresFile))
                return false;
            RemoveSaveTask();
            return true;
        }

        /// <summary>
        /// The save prompt was answered No: the next change queues a save again.
        /// </summary>
        internal void CancelSave()
        {
            RemoveSaveTask();
        }

        /// <summary>
        /// Writes every atmosphere, each setting as a named value.
        /// </summary>
        public bool Save(string fileName)
        {
            string current = m_CurrentAtmosphere;
            try
            {
                XmlDocument document = new XmlDocument();
                XmlElement root = document.CreateElement("Atmospheres");
                document.AppendChild(root);
                foreach (string name in m_AtmosphereNames)
                {
                    SetTargetAtmosphere(name);
                    XmlElement atmosphere = document.CreateElement("Atmosphere");
                    atmosphere.SetAttribute("Name", name);
                    foreach (PropertyInfo property in SavedProperties())
                    {
                        XmlElement setting = document.CreateElement("Setting");
                        setting.SetAttribute("Name", property.Name);
                        setting.SetAttribute("Value", ToText(property.GetValue(this, null)));
                        atmosphere.AppendChild(setting);
                    }
                    root.AppendChild(atmosphere);
                }
                document.Save(fileName);
                return true;
            }
            catch (Exception e)
            {
                ToolFramework.Instance.MessageService.PostErrorMessage("Saving the atmospheres failed: " + e.Message);
                return false;
            }
            finally
            {
                if (current != null)
                    SetTargetAtmosphere(current);
            }
        }

        public void Load()
        {
            Load(AtmospheresFile);
        }

        /// <summary>
        /// Replaces the atmospheres with those in the file; settings the file does not name keep
        /// their defaults.
        /// </summary>
        public unsafe void Load(string fileName)
        {
            if (!System.IO.File.Exists(fileName))
                return;
            XmlDocument document = new XmlDocument();
            document.Load(fileName);

            Clear();
            Dictionary<string, PropertyInfo> properties = new Dictionary<string, PropertyInfo>();
            foreach (PropertyInfo property in SavedProperties())
                properties[property.Name] = property;

            foreach (XmlElement atmosphere in document.DocumentElement.GetElementsByTagName("Atmosphere"))
            {
                string name = atmosphere.GetAttribute("Name");
                if (m_AtmosphereNames.Contains(name))
                    continue;
                StoreCurrent();
                m_AtmosphereNames.Add(name);
                m_Atmospheres[name] = default(ls.Atmosphere);
                Native->mCurrentAtmosphere = default(ls.Atmosphere);
                m_CurrentAtmosphere = name;
                foreach (XmlElement setting in atmosphere.GetElementsByTagName("Setting"))
                {
                    PropertyInfo property;
                    if (properties.TryGetValue(setting.GetAttribute("Name"), out property))
                        property.SetValue(this, FromText(setting.GetAttribute("Value"), property.PropertyType), null);
                }
            }
            StoreCurrent();
            Native->mAtmospheres.mCount = m_AtmosphereNames.Count;
            RefreshPanel(true);
        }

        private unsafe void Clear()
        {
            m_Atmospheres.Clear();
            m_AtmosphereNames.Clear();
            m_CurrentAtmosphere = null;
            ++m_Clears;
            Native->mAtmospheres.mCount = 0;
        }

        private static string ToText(object value)
        {
            if (value is System.Drawing.Color)
                return ((System.Drawing.Color)value).ToArgb().ToString(CultureInfo.InvariantCulture);
            if (value is float)
                return ((float)value).ToString("R", CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static object FromText(string text, Type type)
        {
            if (type == typeof(System.Drawing.Color))
                return System.Drawing.Color.FromArgb(int.Parse(text, CultureInfo.InvariantCulture));
            if (type == typeof(string))
                return text;
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The engine plays the current atmosphere's music and ambient sound; it stops them here.
        /// </summary>
        public unsafe void StopMusic()
        {
            Native->StopMusic();
        }

        public unsafe void StopAmbientSound()
        {
            Native->StopAmbientSound();
        }
    }
}
