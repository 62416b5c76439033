/*
 * Parses the "children" element into a dictionary of help entries keyed by location, which the
 * buttons use for their lookups.
 */
using System.IO;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;

namespace WikiHelpPlugin
{
    public sealed class WikiHelpContainer
    {
        #region Public Functions

        public WikiHelpContainer Load(XElement item)
        {
            // Items is cleared before the tag check, so a wrong element name leaves the container
            // empty rather than holding old entries.
            Items.Clear();

            if (item.Name != Tag)
            {
                throw new InvalidDataException("Cannot load wiki help element: xml element format is invalid");
            }

            item.Elements().ToList().ForEach(e =>
            {
                WikiHelpInfo info = new WikiHelpInfo().Load(e);

                // Entries without a Location attribute are skipped. A location that appears twice
                // makes Dictionary.Add throw, which ends the load and keeps the entries read so
                // far.
                if (!string.IsNullOrEmpty(info.Location))
                {
                    Items.Add(info.Location, info);
                }
            });

            return this;
        }

        #endregion

        #region Public Properties And Fields

        public const string Tag = "children";

        public Dictionary<string, WikiHelpInfo> Items = new Dictionary<string, WikiHelpInfo>();

        #endregion
    }
}
