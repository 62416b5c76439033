/*
 * Holds three editor preferences, all true by default, and converts them to and from XML.
 * LoadFromXml overrides only the values whose elements are present, while SaveAsXml always writes
 * all three. SaveAsXml returns the UserSettings element itself, but LoadFromXml looks for that
 * element as a child of the node it is given. A saved element must therefore be placed under a
 * parent before it is read back.
 */
using System.Xml.Linq;

namespace Stats.StatsEditor
{
    public sealed class UserSettings
    {
        public const string UserSettingsNodeName = "UserSettings";

        #region Properties names
        private const string AutoReloadStatsNodeName = "AutoReloadStats";
        private const string CopyFieldNamesNodeName = "CopyFieldNames";
        private const string ExportDependentProjectsStatsNodeName = "ExportDependentProjectsStats";
        #endregion

        public bool AutoReloadStats { get; set; }

        public bool CopyFieldNames { get; set; }

        public bool ExportDependentProjectsStats { get; set; }

        public UserSettings()
        {
            // Setting up the default values.
            AutoReloadStats = true;
            CopyFieldNames = true;

            ExportDependentProjectsStats = true;
        }

        public void LoadFromXml(XElement rootNode)
        {
            if (rootNode != null)
            {
                var node = rootNode.Element(UserSettingsNodeName);

                if (node != null)
                {
                    var autoReloadStatsNode = node.Element(AutoReloadStatsNodeName);
                    if (autoReloadStatsNode != null)
                    {
                        // bool.Parse accepts only "true" or "false", ignoring case and surrounding
                        // whitespace. Any other text throws FormatException, which leaves the
                        // settings after this one unread.
                        AutoReloadStats = bool.Parse(autoReloadStatsNode.Value);
                    }

                    var copyFieldNamesNode = node.Element(CopyFieldNamesNodeName);
                    if (copyFieldNamesNode != null)
                    {
                        CopyFieldNames = bool.Parse(copyFieldNamesNode.Value);
                    }

                    var exportDependentProjectsStatsNode = node.Element(ExportDependentProjectsStatsNodeName);
                    if (exportDependentProjectsStatsNode != null)
                    {
                        ExportDependentProjectsStats = bool.Parse(exportDependentProjectsStatsNode.Value);
                    }
                }
            }
        }

        public XElement SaveAsXml()
        {
            // bool.ToString writes "True" or "False", which bool.Parse in LoadFromXml reads back.
            return new XElement(UserSettingsNodeName,
                                new XElement(AutoReloadStatsNodeName, AutoReloadStats.ToString()),
                                new XElement(CopyFieldNamesNodeName, CopyFieldNames.ToString()),
                                new XElement(ExportDependentProjectsStatsNodeName, ExportDependentProjectsStats.ToString()));
        }
    }
}
