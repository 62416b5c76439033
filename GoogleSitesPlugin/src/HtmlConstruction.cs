/*
 * Builds the Atom page document for upload from an IHtmlObject and can add a parent link to it.
 * GeneratePage runs an HtmlVisitor over the object and returns its document only if the visitor
 * reports a valid result. AddParent then edits that document in place before ContentManager writes
 * it out.
 */
using GoogleSitesPlugin.GSites.Exceptions;
using HtmlAgilityPack;

namespace GoogleSitesPlugin.GSites
{
    public static class HtmlConstruction
    {
        internal static HtmlVisitor Visit(IHtmlObject htmlObject)
        {
            // OptionOutputOriginalCase keeps element names such as sites:pageName in their written
            // case, and OptionWriteEmptyNodes writes empty elements as self-closing tags.
            HtmlVisitor visitor = new HtmlVisitor(new HtmlDocument() { OptionWriteEmptyNodes = true, OptionOutputOriginalCase = true });
            htmlObject.Visit(visitor);
            return visitor;
        }
        /// <summary>
        /// Generates an HTML document representing a page upload for the Google Sites API.
        /// </summary>
        public static HtmlDocument GeneratePage(IHtmlObject htmlObject)
        {
            var visitor = Visit(htmlObject);
            if(!visitor.IsValid)
            {
                // The message names the node the visitor stopped on, to help locate where
                // generation broke off.
                throw new HTMLVisitorException($"Visitor failed to generate HTML! Rootnode is set to {visitor.CurrentNode.ToString()}");
            }

            return visitor.Document;
        }
        public static bool AddParent(HtmlDocument htmlDocument, string parentContentAddress)
        {
            if (!string.IsNullOrEmpty(parentContentAddress))
            {
                var titleNode = HTMLUtility.GetFirstNodeByName(htmlDocument, "title");
                if (titleNode != null)
                {
                    HtmlNode parentTagNode = htmlDocument.CreateElement("link");
                    parentTagNode.SetAttributeValue("rel", @"http://schemas.google.com/sites/2008#parent");
                    parentTagNode.SetAttributeValue("type", "application/atom+xml");
                    parentTagNode.SetAttributeValue("href", parentContentAddress);
                    // The link is inserted as a sibling just before title; with an empty address
                    // or no title node, nothing changes and false is returned.
                    titleNode.ParentNode.InsertBefore(parentTagNode, titleNode);

                    return true;
                }
            }
            return false;
        }
    }
}
