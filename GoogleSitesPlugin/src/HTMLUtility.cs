/*
 * Static HtmlAgilityPack helpers that parse raw HTML into a document and search a node's subtree
 * by tag name, matching nodes on their exact inner HTML or on an attribute value. Every lookup
 * goes through Descendants, so only nodes below the given root are examined, and the first-node
 * helpers return null when nothing matches.
 */
using HtmlAgilityPack;
using System.Collections.Generic;
using System.Linq;

namespace GoogleSitesPlugin.GSites
{
    public static class HTMLUtility
    {
        public static IEnumerable<HtmlNode> GetNodesByPropertyValue (IEnumerable<HtmlNode> rootNodeCollection, string propertyName, string nodeValue)
        {
            // Returns the root nodes themselves, not the matches: a root is kept when any
            // descendant with that tag has inner HTML exactly equal to nodeValue, compared case-
            // and whitespace-sensitively.
            return rootNodeCollection.Where(x => x.Descendants(propertyName).Any(y => y.InnerHtml == nodeValue));
        } // End Func GetNodesByPropertyValue

        public static IEnumerable<HtmlNode> GetNodesByPropertyValue (HtmlNode rootNode, string propertyName, string nodeValue)
        {
            return rootNode.Descendants(propertyName).Where(x => x.InnerHtml == nodeValue);
        } // End Func GetNodesByPropertyValue

        public static IEnumerable<HtmlNode> GetNodesByAttributeValue (HtmlNode rootNode, string propertyName, string attributeName, string attributeValue)
        {
            // A node lacking the attribute reads as null, so a null attributeValue selects tagged
            // nodes without that attribute.
            return rootNode.Descendants(propertyName).Where(x => x.GetAttributeValue(attributeName, (string)null) == attributeValue);
        } // End Func GetNodesByAttributeValue

        public static string GetPropertyValueFromNode (HtmlNode rootNode, string propertyName)
        {
            // Takes the first matching descendant in document order and returns its raw inner
            // HTML, or null if none has the tag.
            var node = rootNode.Descendants(propertyName).FirstOrDefault();

            if (node != null)
            {
                return node.InnerHtml;
            }

            return null;
        } // End Func GetPropertyValueFromNode

        public static HtmlDocument GetDocumentFromRawHTML (string rawHTML)
        {
            var doc = new HtmlDocument();
            doc.LoadHtml(rawHTML);
            return doc;
        } // End Func GetDocumentFromRawHTML

        public static HtmlNode GetFirstNodeByName (HtmlDocument htmlDocument, string nodeName)
        {
            return htmlDocument.DocumentNode.Descendants(nodeName).FirstOrDefault();
        } // End Func GetFirstNodeByName

        public static HtmlNode GetFirstNodeByName (string rawHTML, string nodeName)
        {
            // Parses the whole string on each call and keeps no reference to the resulting
            // document.
            return GetFirstNodeByName(GetDocumentFromRawHTML(rawHTML), nodeName);
        } // End Func GetFirstNodeByName
    } // End Class HTMLUtility
}
