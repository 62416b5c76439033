/*
 * Creates a Google Sites content entry by POSTing an Atom document with a bearer token to the
 * site's content feed, and returns the server's reply. CreateContent encodes the caller's markup
 * as UTF-8, sends it through PostCreateContent, and picks the first entry element out of the
 * response text.
 */
using HtmlAgilityPack;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace GoogleSitesPlugin.GSites
{
    public static class ContentCreation
    {
        public static HtmlNode CreateContent(AccessToken accessToken, string domain, string site, string parentContentAddress, string pageTitle, string rawHTML)
        {
            var rootNode = PostCreateContent(accessToken, domain, site, Encoding.UTF8.GetBytes(rawHTML.ToCharArray()));
            return HTMLUtility.GetFirstNodeByName(rootNode, "entry");
        }
        public static string PostCreateContent(AccessToken accessToken, string domain, string site, byte[] data)
        {
            // Send the request
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(GSitesUtility.GetContentFeedAddress(domain, site));
            webRequest.Method = "POST";
            webRequest.Host = "sites.google.com";
            webRequest.Headers.Add("GData-Version: 1.4");
            webRequest.Headers.Add($"Authorization: Bearer {accessToken.Token}");
            // ContentLength must be the byte count of the encoded data, so a title "Café" counts 5
            // bytes, not 4 characters.
            webRequest.ContentLength = data.Length;
            webRequest.ContentType = "application/atom+xml";
            Stream stream = webRequest.GetRequestStream();
            stream.Write(data, 0, data.Length);
            stream.Close();

            // A non-success status surfaces as a WebException from GetResponse, so no body is
            // returned in that case.
            using (StreamReader rsp = new StreamReader(webRequest.GetResponse().GetResponseStream()))
            {
                return rsp.ReadToEnd();
            }
        }
    }
}
