/*
 * Publishes one page to a Google Sites site, creating it or replacing it by matching its URL-form
 * name. Both TryEditPage overloads read the webpage entries from every result page of the content
 * feed, resolve the optional parent page to its entry id, and insert that id as a parent link into
 * the page document. They then POST a new entry when no page has the same name, or PUT over the
 * match otherwise. The first overload builds the document from an IHtmlObject; the second takes
 * one already built, as GoogleSitesManager prepares them.
 */
using HtmlAgilityPack;
using System.Collections.Generic;
using System.Linq;

namespace GoogleSitesPlugin.GSites
{
    public static class ContentManager
    {
        /// <summary>
        /// Overload that collects every page of the content feed before matching parents and
        /// existing pages.
        /// </summary>
        public static HtmlNode TryEditPage(AccessToken accessToken, string domain, string site, IHtmlObject htmlObject)
        {
            // Only entries of kind webpage are fetched, so a parent or existing page of another
            // kind, such as a list page, is treated as absent.
            IEnumerable<HtmlNode> entries = Getters.GetAllContentFeedEntries(accessToken, domain, site, new List<string> { "webpage" });

            string parentContentAddress = string.Empty;
            if (!string.IsNullOrEmpty(htmlObject.ParentPageName))
            {
                string parentPageURLFormat = GSitesUtility.PageNameToURLFormat(htmlObject.ParentPageName);
                // Names are compared in URL form, e.g. parent "Design Notes" matches
                // sites:pageName "design-notes"; if several entries share a name, the first one
                // wins.
                HtmlNode entryNode = HTMLUtility.GetNodesByPropertyValue(entries, "sites:pageName", GSitesUtility.PageNameToURLFormat(parentPageURLFormat)).FirstOrDefault();
                if (entryNode != null)
                {
                    parentContentAddress = HTMLUtility.GetPropertyValueFromNode(entryNode, "id");
                    // A found parent with an empty id would leave the page without its parent
                    // link, so this is an error rather than a silent top-level upload.
                    if (string.IsNullOrEmpty(parentContentAddress))
                    {
                        throw new Exceptions.ContentException($@"Tried to get parent content address from page ""{htmlObject.ParentPageName}"" but failed! Does it have an ID?");
                    }
                }
                else
                {
                    throw new Exceptions.ContentException($@"Tried to add child to page ""{htmlObject.ParentPageName}"" but it does not exist!");
                }
            }

            var rawHTML = string.Empty;
            var documentHTML = HtmlConstruction.GeneratePage(htmlObject);

            // With an empty parentContentAddress, AddParent adds nothing and the page is sent with
            // no parent link.
            HtmlConstruction.AddParent(documentHTML, parentContentAddress);
            rawHTML = documentHTML.DocumentNode.WriteTo();

            // Existence is decided against the entries fetched at the start, so a page with this
            // name created after that fetch is not seen here.
            var pageEntryToBeUpdated = HTMLUtility.GetNodesByPropertyValue(entries, "sites:pageName", GSitesUtility.PageNameToURLFormat(htmlObject.PageName)).FirstOrDefault();
            if (pageEntryToBeUpdated == null)
            {
                pageEntryToBeUpdated = ContentCreation.CreateContent(
                    accessToken,
                    domain,
                    site,
                    parentContentAddress,
                    GSitesUtility.PageNameToURLFormat(htmlObject.PageName),
                    rawHTML
                );
            }
            else
            {
                // The entry's id is a full address; only its last path segment, e.g. "4567" from
                // ".../feeds/content/d/s/4567", names the entry to PUT.
                string contentID = GSitesUtility.GetEntryIDFromAddress(HTMLUtility.GetPropertyValueFromNode(pageEntryToBeUpdated, "id"));
                pageEntryToBeUpdated = ContentEdit.EditContent(
                    accessToken,
                    domain,
                    site,
                    parentContentAddress,
                    contentID,
                    GSitesUtility.PageNameToURLFormat(htmlObject.PageName),
                    rawHTML
                );
            }

            // The server's returned entry replaces the lookup result, so callers read the page
            // name the server stored.
            return pageEntryToBeUpdated;
        }
        /// <summary>
        /// Same flow as the overload above, but the caller supplies a finished document.
        /// </summary>
        public static HtmlNode TryEditPage(AccessToken accessToken, string domain, string site, string parentPageName, string pageName, HtmlDocument htmlDocument)
        {
            IEnumerable<HtmlNode> entries = Getters.GetAllContentFeedEntries(accessToken, domain, site, new List<string> { "webpage" });

            string parentContentAddress = string.Empty;
            if (!string.IsNullOrEmpty(parentPageName))
            {
                string parentPageURLFormat = GSitesUtility.PageNameToURLFormat(parentPageName);
                HtmlNode entryNode = HTMLUtility.GetNodesByPropertyValue(entries, "sites:pageName", GSitesUtility.PageNameToURLFormat(parentPageURLFormat)).FirstOrDefault();
                if (entryNode != null)
                {
                    parentContentAddress = HTMLUtility.GetPropertyValueFromNode(entryNode, "id");
                    if (string.IsNullOrEmpty(parentContentAddress))
                    {
                        throw new Exceptions.ContentException($@"Tried to get parent content address from page ""{parentPageName}"" but failed! Does it have an ID?");
                    }
                }
                else
                {
                    throw new Exceptions.ContentException($@"Tried to add child to page ""{parentPageName}"" but it does not exist!");
                }
            }

            var rawHTML = string.Empty;

            // AddParent changes htmlDocument in place, so the parent link stays in the caller's
            // document after this call.
            HtmlConstruction.AddParent(htmlDocument, parentContentAddress);
            rawHTML = htmlDocument.DocumentNode.WriteTo();

            var pageEntryToBeUpdated = HTMLUtility.GetNodesByPropertyValue(entries, "sites:pageName", GSitesUtility.PageNameToURLFormat(pageName)).FirstOrDefault();
            if (pageEntryToBeUpdated == null)
            {
                pageEntryToBeUpdated = ContentCreation.CreateContent(
                    accessToken,
                    domain,
                    site,
                    parentContentAddress,
                    GSitesUtility.PageNameToURLFormat(pageName),
                    rawHTML
                );
            }
            else
            {
                string contentID = GSitesUtility.GetEntryIDFromAddress(HTMLUtility.GetPropertyValueFromNode(pageEntryToBeUpdated, "id"));
                pageEntryToBeUpdated = ContentEdit.EditContent(
                    accessToken,
                    domain,
                    site,
                    parentContentAddress,
                    contentID,
                    GSitesUtility.PageNameToURLFormat(pageName),
                    rawHTML
                );
            }

            return pageEntryToBeUpdated;
        }
    }
}
