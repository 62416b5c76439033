/*
 * Reads one WikiHelpInfo element into a location and URL pair. Load validates and fills the same
 * instance, then returns it so the container can create and load in one expression.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace WikiHelpPlugin
{
    public sealed class WikiHelpInfo
    {
        #region Public Functions

        public WikiHelpInfo Load(XElement item)
        {
            if (item.Name != Tag)
            {
                throw new InvalidDataException("Xml element invalid");
            }

            // A missing attribute leaves the property null; a null Location is accepted here and
            // filtered out by the container.
            Location = item.Attribute(LocationTag)?.Value;
            Url = item.Attribute(UrlTag)?.Value;

            // Uri.IsWellFormedUriString returns false for null, so a missing Url attribute also
            // fails. RelativeOrAbsolute lets relative addresses pass as well as absolute ones.
            if (!Uri.IsWellFormedUriString(Url, UriKind.RelativeOrAbsolute))
            {
                throw new InvalidDataException(string.Format("Cannot load wiki help element: web address ({0}) is invalid", Url));
            }

            return this;
        }

        #endregion

        #region Private Members

        private const string Tag = "WikiHelpInfo";
        private const string LocationTag = "Location";
        private const string UrlTag = "Url";

        #endregion

        #region Public Properties And Fields

        public string Location
        {
            get; private set;
        }

        public string Url
        {
            get; private set;
        }

        #endregion
    }
}
