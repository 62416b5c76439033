using System.IO;
using System.Xml.Linq;

namespace UiLibrary
{
    /// <summary>
    /// Base of an editor's settings kept in one XML config file under a root element.
    /// </summary>
    public abstract class SettingsManager
    {
        private const string RootNodeName = "root";

        protected SettingsManager(string editorConfigFileName)
        {
            EditorConfigFileName = editorConfigFileName;
        }

        public string EditorConfigFileName { get; }

        /// <summary>
        /// The config file's root element, or null when the file does not exist.
        /// </summary>
        protected XElement LoadRootNode()
        {
            return File.Exists(EditorConfigFileName) ? XDocument.Load(EditorConfigFileName).Root : null;
        }

        /// <summary>
        /// The config file as read from disk, or a new empty document when it does not exist yet.
        /// </summary>
        protected XDocument GetDocument()
        {
            return File.Exists(EditorConfigFileName) ? XDocument.Load(EditorConfigFileName) : new XDocument();
        }

        /// <summary>
        /// The document's root element, added when the document has none.
        /// </summary>
        protected XElement GetRootNode(XDocument document)
        {
            if (document.Root == null)
            {
                document.Add(new XElement(RootNodeName));
            }
            return document.Root;
        }
    }
}
