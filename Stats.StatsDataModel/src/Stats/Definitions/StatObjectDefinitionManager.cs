using System.Xml.Linq;

namespace Stats.StatsDataModel.Stats.Definitions
{
    /// <summary>
    /// The definitions the editor works with; stats files resolve their definition here by id.
    /// </summary>
    public sealed class StatObjectDefinitionManager
    {
        private static StatObjectDefinitionManager instance;

        public static StatObjectDefinitionManager Instance => instance ?? (instance = new StatObjectDefinitionManager());

        public StatObjectDefinitionContainer Container { get; set; } = new StatObjectDefinitionContainer();

        /// <summary>
        /// Set by editor commands that change a definition, cleared once the file is saved.
        /// </summary>
        public bool IsModified { get; set; }

        private StatObjectDefinitionManager()
        {
        }

        public void Load(XElement root)
        {
            Container.Load(root);
            IsModified = false;
        }

        public XDocument Save()
        {
            return new XDocument(Container.Save());
        }
    }
}
