/*
 * Builds the Google Sites addresses and requests that the feed readers and writers share: public
 * page URLs, site, content, entry and revision feed URLs, and authenticated GData GET requests. It
 * also converts display page names to their URL form, extracts an entry's id from its address, and
 * cuts a value out of raw response text by its start and end markers.
 */
using System;
using System.Net;
using System.Diagnostics;

namespace GoogleSitesPlugin.GSites
{
    public static class GSitesUtility
    {
        public static string s_GoogleSitesRoot = "https://sites.google.com";
        public const string s_ContentFeedAppendix = @"feeds/content";
        public const string s_SiteFeedAppendix = @"feeds/site";
        public const string s_RevisionFeedAppendix = @"feeds/revision";
        public static class EntryKindNames
        {
            public const string s_Webpage = "webpage";
            public const string s_Filecabinet = "filecabinet";
            public const string s_Listpage = "listpage";
        }
        public static class EntryNodeNames
        {
            public const string s_PageName = "sites:pageName";
            public const string s_Revision = "sites:revision";
            public const string s_ID = "id";
        }
        /// <summary>
        /// Lowercases the name and replaces spaces with hyphens, so "Release Notes" becomes
        /// "release-notes"; null and empty names come back unchanged and other characters are kept.
        /// </summary>
        public static string PageNameToURLFormat(string originalPageName)
        {
            string result = originalPageName;
            if (!String.IsNullOrEmpty(result))
            {
                result = originalPageName.ToLower();
                result = result.Replace(' ', '-');
            }
            return result;
        }
        public static string GetEntryIDFromAddress(string entryAddress)
        {
            // LastIndexOf gives -1 when there is no slash, making lastIndex 0 and the result null;
            // "a/b/123" gives "123", and a trailing slash gives an empty string.
            int lastIndex = entryAddress.LastIndexOf('/') + 1;
            if (lastIndex > 0) return entryAddress.Substring(lastIndex);
            return null;
        }
        public static string GetResponseProperty(string apiResponse, string propertyStart, string propertyEnd)
        {
            int propertyStartLength = propertyStart.Length;
            // A missing start marker makes IndexOf -1, so startIndex is one less than the marker
            // length and the check fails; for "<v>42</v>" with "<v>" and "</v>", startIndex is 3,
            // endIndex is 5 and the result is "42".
            int startIndex = apiResponse.IndexOf(propertyStart) + propertyStartLength;
            if (startIndex >= propertyStartLength)
            {
                int endIndex = apiResponse.IndexOf(propertyEnd, startIndex);
                if (endIndex >= 0) return apiResponse.Substring(startIndex, endIndex - startIndex);
            }
            return null;
        }
        public static string GetPageAddress(string domain, string site, string parentPage, string page)
        {
            // This form puts both names under the home path; OpenPage uses it to open a page below
            // its parent.
            return $"{s_GoogleSitesRoot}/a/{domain}/{site}/home/{parentPage}/{page}";
        }
        public static string GetPageAddress(string domain, string site, string page)
        {
            return $"{s_GoogleSitesRoot}/a/{domain}/{site}/{page}";
        }
        public static string GetSiteFeedAddress(string domain)
        {
            return $@"{s_GoogleSitesRoot}/{s_SiteFeedAppendix}/{domain}";
        }
        public static string GetContentFeedAddress(string domain, string site)
        {
            return $@"{s_GoogleSitesRoot}/{s_ContentFeedAppendix}/{domain}/{site}";
        }
        public static string GetContentEditAddress(string domain, string site, string contentID)
        {
            return $@"{GetContentFeedAddress(domain, site)}/{contentID}";
        }
        public static string GetRevisionFeedAddress(string domain, string site, string contentEntryID)
        {
            return $@"{s_GoogleSitesRoot}/{s_RevisionFeedAppendix}/{domain}/{site}/{contentEntryID}";
        }
        /// <summary>
        /// Every feed read in Getters goes through here to get the GData version header and the
        /// bearer token.
        /// </summary>
        public static HttpWebRequest BuildGSitesGETRequest(string address, string access_token)
        {
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(address);
            webRequest.Method = "GET";
            webRequest.Headers.Add($@"GData-Version: 1.4");
            webRequest.Headers.Add($@"Authorization: Bearer {access_token}");
            webRequest.ContentType = @"application/x-www-form-urlencoded";
            webRequest.Accept = @"Accept=text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
            webRequest.Host = "sites.google.com";
            return webRequest;
        }
        public static void OpenPage(string domain, string site, string parentPage, string page)
        {
            Process.Start(GetPageAddress(domain, site, parentPage, page));
        }
    }
}
