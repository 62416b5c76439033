/*
 * Holds the single process-wide help container and fills it from an XML file. Instance creates the
 * manager on first access. Load must be called before any help button can find entries, and each
 * Load replaces what the container held. The file needs a root element named "root" whose
 * "children" element holds the entries.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace WikiHelpPlugin
{
    public sealed class HelpManager
    {
        #region Constructors

        private HelpManager()
        {            
        }

        #endregion

        #region Public Functions

        public void Load(string fileName)
        {
            // An empty name and a file that fails the existence check both raise the same
            // exception, before any XML is read.
            if (string.IsNullOrEmpty(fileName) || !BelraLor.IO.File.Exists((BelraLor.Path)fileName))
            {
                throw new NullReferenceException(string.Format("Cannot load wiki help info: file name is empty or file not found {0}", fileName));
            }

            XElement root = XElement.Load(fileName);

            if (root.Name != RootTag)
            {
                throw new InvalidDataException("Cannot load wiki help info: xml file format is invalid");
            }

            // Only the first "children" element under the root is passed on.
            Container.Load(root.Element(WikiHelpContainer.Tag));
        }

        #endregion

        #region Private Members

        private const string RootTag = "root";

        private static HelpManager instance;

        #endregion

        #region Public Properties And Fields

        public readonly WikiHelpContainer Container = new WikiHelpContainer();

        public static HelpManager Instance
        {
            get { return instance ?? (instance = new HelpManager()); }
        }

        #endregion
    }
}
