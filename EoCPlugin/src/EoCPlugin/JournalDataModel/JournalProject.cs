/*
 * Loads and saves one project's journal definitions, with each kind in its own XML file inside the
 * project folder. Every Reload method clears its container and then fills it from the file. Every
 * Save method writes the container back, sorted by item index. Both go through ReadFields and
 * WriteFields, which find an item's fields by reflection and map each field property to an
 * attribute of the same name. Quests differ: on load they are grouped by category id into dummy
 * categories, and they carry nested QuestState elements.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml;

namespace EoCPlugin.JournalDataModel
{
    /// <summary>
    /// The journal of one mod: its quests (by category), quest categories, markers, recipes,
    /// secrets, mysteries and objectives, each kind kept in its own file of the project folder
    /// (Quests.xml, QuestCategories.xml, ...), one element per item and one attribute per field.
    /// </summary>
    public sealed class JournalProject : JournalAbstractItem
    {
        private JournalProjectContainer m_Owner;
        private string m_ProjectName;
        private string m_Folder;
        /// <summary>
        /// When false, every Save method returns false without touching the disk.
        /// </summary>
        private bool m_CanSave;
        /// <summary>
        /// Quests are grouped here by the CategoryId read from Quests.xml, apart from the
        /// categories held in the quest category container.
        /// </summary>
        private JournalDummyQuestCategoryContainer m_QuestContainer;
        private JournalQuestCategoryContainer m_QuestCategoryContainer;
        private JournalMarkerContainer m_MarkerContainer;
        private JournalRecipeContainer m_RecipeContainer;
        private JournalSecretContainer m_SecretContainer;
        private JournalMysteryContainer m_MysteryContainer;
        private JournalObjectiveContainer m_ObjectiveContainer;

        /// <summary>
        /// Creates an empty container of each kind; nothing is read until ReloadDefinitions or a
        /// single Reload method is called.
        /// </summary>
        public JournalProject(JournalProjectContainer owner, string name, string folder, bool canSave)
        {
            m_Owner = owner;
            m_ProjectName = name;
            m_Folder = folder;
            m_CanSave = canSave;
            m_QuestContainer = new JournalDummyQuestCategoryContainer(this);
            m_QuestCategoryContainer = new JournalQuestCategoryContainer(this);
            m_MarkerContainer = new JournalMarkerContainer(this);
            m_RecipeContainer = new JournalRecipeContainer(this);
            m_SecretContainer = new JournalSecretContainer(this);
            m_MysteryContainer = new JournalMysteryContainer(this);
            m_ObjectiveContainer = new JournalObjectiveContainer(this);
        }

        public JournalProjectContainer Owner { get { return m_Owner; } }
        public string Folder { get { return m_Folder; } }
        public bool CanSave { get { return m_CanSave; } }
        public JournalDummyQuestCategoryContainer QuestContainer { get { return m_QuestContainer; } }
        public JournalQuestCategoryContainer QuestCategoryContainer { get { return m_QuestCategoryContainer; } }
        public JournalMarkerContainer MarkerContainer { get { return m_MarkerContainer; } }
        public JournalRecipeContainer RecipeContainer { get { return m_RecipeContainer; } }
        public JournalSecretContainer SecretContainer { get { return m_SecretContainer; } }
        public JournalMysteryContainer MysteryContainer { get { return m_MysteryContainer; } }
        public JournalObjectiveContainer ObjectiveContainer { get { return m_ObjectiveContainer; } }

        public override string Name
        {
            get { return m_ProjectName; }
        }

        /// <summary>
        /// Reads every kind of definition; false when one of the files can't be read.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ReloadDefinitions()
        {
            // Quest categories are read first. Every reader runs even after an earlier one fails,
            // because &= does not short-circuit, and the result is false if any of them failed.
            bool result = ReloadQuestCategoryDefinitions();
            result &= ReloadQuestDefinitions();
            result &= ReloadMarkerDefinitions();
            result &= ReloadRecipeDefinitions();
            result &= ReloadSecretDefinitions();
            result &= ReloadMysteryDefinitions();
            result &= ReloadObjectiveDefinitions();
            return result;
        }

        #region Quests

        [return: MarshalAs(UnmanagedType.U1)]
        public bool ReloadQuestDefinitions()
        {
            // The container is cleared even when the file then turns out to be unreadable, which
            // leaves it empty.
            m_QuestContainer.Clear();
            XmlElement root = Load("Quests.xml");
            if (root == null)
                return File.Exists(PathOf("Quests.xml")) == false;
            // GetElementsByTagName searches all descendants, not only the direct children of the
            // root.
            foreach (XmlElement element in root.GetElementsByTagName("Quest"))
            {
                string categoryId = element.GetAttribute("CategoryId");
                JournalDummyQuestCategory category;
                // The first quest with a new category id creates its dummy category, and later
                // quests with the same id join it. Example: quests with CategoryId A, B, A give
                // two categories, with A holding the first and third quest.
                if (!m_QuestContainer.Items.TryGetValue(categoryId, out category))
                {
                    category = new JournalDummyQuestCategory(m_QuestContainer);
                    category.CategoryID.Value = categoryId;
                    m_QuestContainer.Items.Add(categoryId, category);
                }
                // The quest index is taken from the top quest container, which all categories
                // share, while each state's index comes from its quest's own container.
                JournalQuest quest = new JournalQuest(m_QuestContainer.NextQuestIndex, category.Container);
                ReadFields(element, quest);
                foreach (XmlElement stateElement in element.GetElementsByTagName("QuestState"))
                {
                    JournalQuestState state = new JournalQuestState(quest.Container.NextQuestStateIndex, quest.Container);
                    ReadFields(stateElement, state);
                    quest.Container.AddQuestState(state);
                }
                category.Container.AddQuest(quest);
            }
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SaveQuestDefinitions()
        {
            if (!m_CanSave)
                return false;
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Quests");
            doc.AppendChild(root);
            // Categories are written in the order the dictionary yields them, and within each
            // category the quests and their states are written by index.
            foreach (JournalDummyQuestCategory category in m_QuestContainer.Items.Values)
            {
                foreach (JournalQuest quest in SortedByIndex(category.Container.Items.Values))
                {
                    // The quest's own fields become attributes and its states become child
                    // elements, which the nested QuestState search reads back on reload.
                    XmlElement element = WriteFields(doc, "Quest", quest);
                    foreach (JournalQuestState state in SortedByIndex(quest.Container.Items.Values))
                    {
                        element.AppendChild(WriteFields(doc, "QuestState", state));
                    }
                    root.AppendChild(element);
                }
            }
            return Save(doc, "Quests.xml");
        }

        #endregion

        [return: MarshalAs(UnmanagedType.U1)]
        public bool ReloadQuestCategoryDefinitions()
        {
            m_QuestCategoryContainer.Clear();
            // ReadFields returns the item it filled, so each element builds, fills and adds one
            // category.
            return ReadItems("QuestCategories.xml", "QuestCategory", element =>
                m_QuestCategoryContainer.AddCategory(ReadFields(element, new JournalQuestCategory(m_QuestCategoryContainer.NextQuestCategoryIndex, m_QuestCategoryContainer))));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SaveQuestCategoryDefinitions()
        {
            return WriteItems("QuestCategories.xml", "QuestCategory", m_QuestCategoryContainer.Items.Values);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool ReloadMarkerDefinitions()
        {
            m_MarkerContainer.Clear();
            return ReadItems("Markers.xml", "Marker", element =>
                m_MarkerContainer.AddMarker(ReadFields(element, new JournalMarker(m_MarkerContainer.NextMarkerIndex, m_MarkerContainer))));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SaveMarkerDefinitions()
        {
            return WriteItems("Markers.xml", "Marker", m_MarkerContainer.Items.Values);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool ReloadRecipeDefinitions()
        {
            m_RecipeContainer.Clear();
            return ReadItems("Recipes.xml", "Recipe", element =>
                m_RecipeContainer.AddRecipe(ReadFields(element, new JournalRecipe(m_RecipeContainer.NextRecipeIndex, m_RecipeContainer))));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SaveRecipeDefinitions()
        {
            return WriteItems("Recipes.xml", "Recipe", m_RecipeContainer.Items.Values);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool ReloadSecretDefinitions()
        {
            m_SecretContainer.Clear();
            return ReadItems("Secrets.xml", "Secret", element =>
                m_SecretContainer.AddSecret(ReadFields(element, new JournalSecret(m_SecretContainer.NextSecretIndex, m_SecretContainer))));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SaveSecretDefinitions()
        {
            return WriteItems("Secrets.xml", "Secret", m_SecretContainer.Items.Values);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool ReloadMysteryDefinitions()
        {
            m_MysteryContainer.Clear();
            return ReadItems("Mysteries.xml", "Mystery", element =>
                m_MysteryContainer.AddMystery(ReadFields(element, new JournalMystery(m_MysteryContainer.NextMysteryIndex, m_MysteryContainer))));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SaveMysteryDefinitions()
        {
            return WriteItems("Mysteries.xml", "Mystery", m_MysteryContainer.Items.Values);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool ReloadObjectiveDefinitions()
        {
            m_ObjectiveContainer.Clear();
            return ReadItems("Objectives.xml", "Objective", element =>
                m_ObjectiveContainer.AddObjective(ReadFields(element, new JournalObjective(m_ObjectiveContainer.NextObjectiveIndex, m_ObjectiveContainer))));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SaveObjectiveDefinitions()
        {
            return WriteItems("Objectives.xml", "Objective", m_ObjectiveContainer.Items.Values);
        }

        #region Storage

        /// <summary>
        /// Copies the value of every field of source into the field of the same name of target.
        /// </summary>
        public static void CopyFields(JournalAbstractItem source, JournalAbstractItem target)
        {
            // The fields are found on source's type, so target must be of a type that has each of
            // those properties. Every value passes through its text form, as it does when saving
            // and loading.
            foreach (PropertyInfo property in FieldProperties(source))
            {
                ((JournalAbstractField)property.GetValue(target, null)).LoadFromString(((JournalAbstractField)property.GetValue(source, null)).CompileToString());
            }
        }

        private static IEnumerable<PropertyInfo> FieldProperties(JournalAbstractItem item)
        {
            foreach (PropertyInfo property in item.GetType().GetProperties())
            {
                // Only public non-indexed properties whose type is a JournalAbstractField qualify,
                // and the property name serves as the XML attribute name.
                if (typeof(JournalAbstractField).IsAssignableFrom(property.PropertyType) && property.GetIndexParameters().Length == 0)
                    yield return property;
            }
        }

        private static List<T> SortedByIndex<T>(IEnumerable<T> items) where T : JournalAbstractJournalItem
        {
            List<T> sorted = new List<T>(items);
            // Example: indices 3, 1, 2 are written as 1, 2, 3. List.Sort is not stable, so items
            // with equal indices may come out in any order.
            sorted.Sort((a, b) => a.Index.CompareTo(b.Index));
            return sorted;
        }

        private static T ReadFields<T>(XmlElement element, T item) where T : JournalAbstractItem
        {
            foreach (PropertyInfo property in FieldProperties(item))
            {
                // A field whose attribute is absent keeps the value it got in its constructor, so
                // files that lack a field's attribute still load.
                if (element.HasAttribute(property.Name))
                    ((JournalAbstractField)property.GetValue(item, null)).LoadFromString(element.GetAttribute(property.Name));
            }
            return item;
        }

        private static XmlElement WriteFields(XmlDocument doc, string name, JournalAbstractItem item)
        {
            XmlElement element = doc.CreateElement(name);
            foreach (PropertyInfo property in FieldProperties(item))
            {
                string value = ((JournalAbstractField)property.GetValue(item, null)).CompileToString();
                // A field whose text is null gets no attribute, and on reload it keeps its
                // constructed value.
                if (value != null)
                    element.SetAttribute(property.Name, value);
            }
            return element;
        }

        private string PathOf(string file)
        {
            return Path.Combine(m_Folder, file);
        }

        private XmlElement Load(string file)
        {
            string path = PathOf(file);
            // A missing file gives null without any attempt to parse.
            if (!File.Exists(path))
                return null;
            // Only malformed XML is caught here; other failures, such as an I/O error while
            // reading, pass to the caller.
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                return doc.DocumentElement;
            }
            catch (XmlException)
            {
                return null;
            }
        }

        /// <summary>
        /// A missing file gives no items; an unreadable one gives false.
        /// </summary>
        private bool ReadItems(string file, string name, Action<XmlElement> read)
        {
            XmlElement root = Load(file);
            // Example: with no Markers.xml the result is true and an empty container; a
            // Markers.xml that is not valid XML gives false, and the container is also empty
            // because the caller cleared it first.
            if (root == null)
                return !File.Exists(PathOf(file));
            foreach (XmlElement element in root.GetElementsByTagName(name))
            {
                read(element);
            }
            return true;
        }

        private bool WriteItems<T>(string file, string name, IEnumerable<T> items) where T : JournalAbstractJournalItem
        {
            if (!m_CanSave)
                return false;
            XmlDocument doc = new XmlDocument();
            // The root name is the element name plus s, so Recipe gives Recipes; the reader
            // ignores the root's name and searches for the item elements only.
            XmlElement root = doc.CreateElement(name + "s");
            doc.AppendChild(root);
            foreach (T item in SortedByIndex(items))
            {
                root.AppendChild(WriteFields(doc, name, item));
            }
            return Save(doc, file);
        }

        private bool Save(XmlDocument doc, string file)
        {
            string path = PathOf(file);
            // ScopedFileAccess decides whether this path may be written; when it refuses, nothing
            // is written and the method returns false.
            using (AlnoTix.ScopedFileAccess access = new AlnoTix.ScopedFileAccess(path, true, true))
            {
                if (!access.CanSave)
                    return false;
                // The folder is created if it is missing, so the first save of a new project
                // works, and doc.Save overwrites any existing file.
                Directory.CreateDirectory(m_Folder);
                doc.Save(path);
            }
            return true;
        }

        #endregion
    }
}
