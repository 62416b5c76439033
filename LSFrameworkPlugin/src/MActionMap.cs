using System.Collections.Generic;

namespace DortaLor
{
    /// <summary>
    /// The action templates of one visual: the file they are stored in and the weapon types they
    /// cover. The engine keeps their contents.
    /// </summary>
    public class MActionMap
    {
        private readonly string m_FilePath;
        private readonly List<int> m_Types;

        public MActionMap(string filePath, List<int> types)
        {
            m_FilePath = filePath;
            m_Types = types;
        }

        public string FilePath
        {
            get { return m_FilePath; }
        }

        public List<int> GetTypes()
        {
            return m_Types;
        }

        /// <summary>
        /// Brings the map's templates in line with the visual's animations; true when something
        /// changed.
        /// </summary>
        public bool RefreshActionTemplates()
        {
            return ls.Globals.ActionMap_Refresh(m_FilePath);
        }

        public bool Save()
        {
            return ls.Globals.ActionMap_Save(m_FilePath);
        }
    }

    public partial class ActionTemplateManager
    {
        /// <summary>
        /// The action map of the visual with that id, or null when it has none.
        /// </summary>
        public static MActionMap GetActionMap(string visualId)
        {
            string file = ls.Globals.ActionMap_GetFile(visualId);
            if (file == null)
                return null;
            return new MActionMap(file, new List<int>(ls.Globals.ActionMap_GetTypes(visualId)));
        }
    }
}
