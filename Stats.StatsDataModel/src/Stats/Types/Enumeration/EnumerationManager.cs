using System.Xml.Linq;

namespace Stats.StatsDataModel.Stats.Types.Enumeration
{
    /// <summary>
    /// The enumerations the editor works with; field definitions resolve their lists here.
    /// </summary>
    public sealed class EnumerationManager
    {
        private static EnumerationManager instance;

        public static EnumerationManager Instance => instance ?? (instance = new EnumerationManager());

        public EnumerationContainer Enumerations { get; private set; } = new EnumerationContainer();

        private EnumerationManager()
        {
        }

        public void Load(XElement root)
        {
            Enumerations = new EnumerationContainer().Load(root);
        }
    }
}
