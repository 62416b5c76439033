/*
 * Replaces an existing Google Sites content entry by PUTting an Atom document to that entry's own
 * address under the content feed, chosen by its content ID. EditContent encodes the markup as
 * UTF-8, sends it through PostEditContent, and returns the first entry element of the reply.
 */
using HtmlAgilityPack;
using System.IO;
using System.Net;
using System.Text;

namespace GoogleSitesPlugin.GSites
{
    public static class ContentEdit
    {
        public static HtmlNode EditContent(AccessToken accessToken, string domain, string site, string parentContentAddress, string contentID, string pageTitle, string rawHTML)
        {
            var rootNode = PostEditContent(accessToken, domain, site, contentID, Encoding.UTF8.GetBytes(rawHTML.ToCharArray()));
            
            return HTMLUtility.GetFirstNodeByName(rootNode, "entry");
        }
        public static string PostEditContent(AccessToken accessToken, string domain, string site, string contentID, byte[] data)
        {
            // Send the request
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(GSitesUtility.GetContentEditAddress(domain, site, contentID));
            webRequest.Method = "PUT";
            webRequest.Host = "sites.google.com";
            webRequest.Headers.Add("GData-Version: 1.4");
            // If-Match: * lets the update apply to whatever version the server holds, so no ETag
            // from an earlier read is needed and a concurrent change is overwritten.
            webRequest.Headers.Add("If-Match: *");
            webRequest.Headers.Add($"Authorization: Bearer {accessToken.Token}");
            // The data is already encoded, so its byte Length is what goes on the wire, as in
            // ContentCreation.
            webRequest.ContentLength = data.Length;
            webRequest.ContentType = "application/atom+xml";
            Stream stream = webRequest.GetRequestStream();
            stream.Write(data, 0, data.Length);
            stream.Close();

            using (StreamReader rsp = new StreamReader(webRequest.GetResponse().GetResponseStream()))
            {
                return rsp.ReadToEnd();
            }
        }
    }
}
