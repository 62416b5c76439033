/*
 * Reads Google Sites feeds with an access token and returns them as raw text or as parsed
 * HtmlAgilityPack documents. Content feed reads can be narrowed to entry kinds through a kind
 * query parameter. GetAllContentFeedEntries follows each page's next link until none remains and
 * gathers all entry nodes, which ContentManager then searches by page name.
 */
using HtmlAgilityPack;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GoogleSitesPlugin.GSites
{
    public static class Getters
    {
        public static string TryGetFeedData(string feedAddress, AccessToken accessToken)
        {
            using (StreamReader sr = new StreamReader(GSitesUtility.BuildGSitesGETRequest(feedAddress, accessToken.Token).GetResponse().GetResponseStream()))
            {
                return sr.ReadToEnd();
            }
        }
        public static string GetSiteFeed(AccessToken accessToken, string domain)
        {
            return TryGetFeedData(GSitesUtility.GetSiteFeedAddress(domain), accessToken);
        }
        public static HtmlDocument GetContentFeed(AccessToken accessToken, string domain, string site, List<string> contentKinds)
        {
            string feedAddress = GSitesUtility.GetContentFeedAddress(domain, site);
            // Kinds are joined with commas after "?kind=", so ["webpage", "listpage"] gives
            // "?kind=webpage,listpage" once the Substring drops the trailing comma; a null or
            // empty list requests every kind.
            if(contentKinds != null && contentKinds.Count > 0)
            {
                string filter = "?kind=";
                foreach (string contentKind in contentKinds)
                {
                    filter = filter + contentKind + ',';
                }
                filter = filter.Substring(0, filter.Length - 1);
                feedAddress += filter;
            }

            string feedOutput = TryGetFeedData(feedAddress, accessToken);
            HtmlDocument feedDoc = new HtmlDocument();
            feedDoc.LoadHtml(feedOutput);

            HtmlNode nextHrefNode = HTMLUtility.GetNodesByAttributeValue(feedDoc.DocumentNode, "link", "rel", "next").FirstOrDefault();
            if (nextHrefNode != null)
            {
                string nextHref = nextHrefNode.GetAttributeValue("href", null);

            }

            return feedDoc;
        }
        public static IEnumerable<HtmlNode> GetAllContentFeedEntries(AccessToken accessToken, string domain, string site, List<string> contentKinds)
        {
            string feedAddress = GSitesUtility.GetContentFeedAddress(domain, site);
            if (contentKinds != null && contentKinds.Count > 0)
            {
                string filter = "?kind=";
                foreach (string contentKind in contentKinds)
                {
                    filter = filter + contentKind + ',';
                }
                filter = filter.Substring(0, filter.Length - 1);
                feedAddress += filter;
            }

            List<HtmlNode> entries = new List<HtmlNode>();

            
            // The loop reads the filtered address first, then each page's next href, until a page
            // has no next link.
            do
            {
                string feedOutput = TryGetFeedData(feedAddress, accessToken);
                HtmlDocument feedDoc = new HtmlDocument();
                feedDoc.LoadHtml(feedOutput);

                // Entries from every page collect in one list in feed order; each node stays
                // attached to its own page document.
                entries.AddRange(feedDoc.DocumentNode.Descendants("entry"));

                HtmlNode nextHrefNode = HTMLUtility.GetNodesByAttributeValue(feedDoc.DocumentNode, "link", "rel", "next").FirstOrDefault();
                if (nextHrefNode != null)
                {
                    // A next link without an href yields null, which also ends the loop.
                    feedAddress = nextHrefNode.GetAttributeValue("href", null);
                }
                else feedAddress = null;
            } while (!string.IsNullOrEmpty(feedAddress));

            return entries;
        }
        public static string GetRevisionFeed(AccessToken accessToken, string domain, string site, string contentEntryID)
        {
            return TryGetFeedData(GSitesUtility.GetRevisionFeedAddress(domain, site, contentEntryID), accessToken);
        }
    }
}
