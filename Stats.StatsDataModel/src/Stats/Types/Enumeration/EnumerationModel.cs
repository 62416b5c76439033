/*
 * Wraps the enumeration container as a document. Load passes the root element straight to the
 * container, so the root must be the container's element. Save puts the container's element into a
 * new document.
 */
using System.Xml.Linq;

namespace Stats.StatsDataModel.Stats.Types.Enumeration
{
    /// <summary>
    /// An enumerations document (Enumerations.xml).
    /// </summary>
    public sealed class EnumerationModel
    {
        public EnumerationContainer Container { get; set; } = new EnumerationContainer();

        public EnumerationModel Load(XElement root)
        {
            Container.Load(root);
            return this;
        }

        public XDocument Save()
        {
            return new XDocument(Container.Save());
        }
    }
}
