/*
 * Holds descriptive data about one level: its file path, description, template flag and last
 * modification time, stored as a string.
 */
namespace EoCPlugin
{
    public class EditorLevelMetaData
    {
        // Full path to the level file
        public string m_LevelPath;
        public string m_Description;
        public bool m_IsTemplate;
        // Last modification time
        public string m_Time;

        public EditorLevelMetaData()
        {
            // Every string field starts empty rather than null.
            var defaultString = string.Empty;
            m_LevelPath = defaultString;
            m_Description = defaultString;
            m_IsTemplate = false;
            m_Time = defaultString;
        }
    }
}
