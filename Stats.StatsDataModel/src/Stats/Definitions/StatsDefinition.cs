using System.Xml.Linq;

namespace Stats.StatsDataModel.Stats.Definitions
{
    /// <summary>
    /// A definitions document (StatObjectDefinitions.sod); its enumerations must be loaded first.
    /// </summary>
    public sealed class StatsDefinition
    {
        public StatObjectDefinitionContainer Container { get; set; } = new StatObjectDefinitionContainer();

        public StatsDefinition Load(XElement root)
        {
            Container = new StatObjectDefinitionContainer().Load(root);
            return this;
        }

        public XDocument Save()
        {
            return new XDocument(Container.Save());
        }
    }
}
