/*
 * Runs ContentManager.TryEditPage against a small HTTP server on a background thread. The
 * constructor binds a TcpListener to a free loopback port and points
 * GSitesUtility.s_GoogleSitesRoot and ClientConfiguration.s_TokenRequestURI at it; Dispose
 * restores both fields and stops the listener. Serve takes one request per connection, records it
 * in m_Requests and replies from m_Entries through Answer. Each test seeds m_Entries, signs in and
 * publishes, then checks the recorded requests by position: 0 is the token request, 1 is the page
 * listing, and 2 is the POST or PUT.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using GoogleSitesPlugin.GSites;
using GoogleSitesPlugin.GSites.Exceptions;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// Publishing a page to the Sites content feed, with the sign-in token endpoint and the feed
    /// pointed at a plain HTTP listener on 127.0.0.1 made here.
    /// </summary>
    public class GoogleSitesPublishTests : IDisposable
    {
        /// <summary>
        /// Domain and Site make up the feed path, /feeds/content/example.test/wiki.
        /// </summary>
        private const string Domain = "example.test";
        private const string Site = "wiki";

        private readonly TcpListener m_Listener;
        private readonly Thread m_Thread;
        private readonly string m_Root;
        /// <summary>
        /// Field initializers run before the constructor body, so the old root and token URI are
        /// saved before being replaced, and Dispose restores them.
        /// </summary>
        private readonly string m_OldRoot = GSitesUtility.s_GoogleSitesRoot;
        private readonly string m_OldToken = ClientConfiguration.s_TokenRequestURI;

        /// <summary>
        /// Requests received: method, path, headers and body.
        /// </summary>
        private readonly List<Request> m_Requests = new List<Request>();

        /// <summary>
        /// The feed entries the stand-in site holds (raw Atom entries).
        /// </summary>
        private readonly List<string> m_Entries = new List<string>();

        /// <summary>
        /// One parsed HTTP request. Header names are compared case-insensitively, so
        /// "content-length" finds the same entry as "Content-Length".
        /// </summary>
        private class Request
        {
            public string Method;
            public string Path;
            public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public string Body;
        }

        /// <summary>
        /// A page of the program's own kind: an Atom entry built by the visitor.
        /// </summary>
        private class LevelPage : IHtmlObject
        {
            /// <summary>
            /// The parent name "Combats" must match an entry in the listing, or publishing stops,
            /// as the last test shows.
            /// </summary>
            public override string ParentPageName => "Combats";
            public override string PageName => "Level One";
            public override string PageTitle => "Level One";

            protected override bool HtmlVisit(HtmlVisitor visitor)
            {
                visitor.EnterElement("h3");
                // The angle brackets in this text must come out escaped as &#60; and &#62; in the
                // posted body.
                visitor.SetInnerHTML("Ambush <north>");
                return visitor.LeaveElement();
            }
        }

        public GoogleSitesPublishTests()
        {
            // Port 0 lets the system choose a free port, which is read back from LocalEndpoint on
            // the next lines.
            m_Listener = new TcpListener(IPAddress.Loopback, 0);
            m_Listener.Start();
            m_Root = "http://127.0.0.1:" + ((IPEndPoint)m_Listener.LocalEndpoint).Port;
            GSitesUtility.s_GoogleSitesRoot = m_Root;
            ClientConfiguration.s_TokenRequestURI = m_Root + "/token";
            // A background thread does not keep the process alive while it is blocked in
            // AcceptTcpClient.
            m_Thread = new Thread(Serve) { IsBackground = true };
            m_Thread.Start();
        }

        public void Dispose()
        {
            GSitesUtility.s_GoogleSitesRoot = m_OldRoot;
            ClientConfiguration.s_TokenRequestURI = m_OldToken;
            // Stopping the listener makes the blocked AcceptTcpClient throw, and Serve's catch
            // blocks end the loop.
            m_Listener.Stop();
        }

        private string Entry(string id, string pageName)
        {
            return $"<entry><id>{m_Root}/feeds/content/{Domain}/{Site}/{id}</id><title>{pageName}</title><sites:pageName>{pageName}</sites:pageName></entry>";
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    // Each connection carries one request, because the reply says Connection:
                    // close and the client is disposed after it.
                    using (TcpClient client = m_Listener.AcceptTcpClient())
                    using (NetworkStream stream = client.GetStream())
                    {
                        Request request = ReadRequest(stream);
                        string response;
                        // m_Requests and m_Entries are shared with the test thread, so recording
                        // and answering happen under one lock.
                        lock (m_Requests)
                        {
                            m_Requests.Add(request);
                            response = Answer(request);
                        }
                        byte[] body = Encoding.UTF8.GetBytes(response);
                        // Every reply is 200 with an Atom content type, even the token's JSON.
                        // Content-Length is the UTF-8 byte count of the body, not its character
                        // count.
                        byte[] head = Encoding.ASCII.GetBytes($"HTTP/1.1 200 OK\r\nContent-Type: application/atom+xml\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n");
                        stream.Write(head, 0, head.Length);
                        stream.Write(body, 0, body.Length);
                    }
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { }
        }

        private static Request ReadRequest(Stream stream)
        {
            var request = new Request();
            // The request line is "METHOD path version", so parts[0] is the method and parts[1] is
            // the path with its query.
            string line = ReadLine(stream);
            string[] parts = line.Split(' ');
            request.Method = parts[0];
            request.Path = parts[1];
            // Headers end at the first empty line, which ReadLine returns once the CR LF pair is
            // consumed.
            while ((line = ReadLine(stream)).Length > 0)
            {
                int colon = line.IndexOf(':');
                // The name is everything before the first colon, and the value is the trimmed
                // rest, so a value that holds colons stays whole.
                request.Headers[line.Substring(0, colon)] = line.Substring(colon + 1).Trim();
            }
            string length;
            // With no Content-Length header the body is empty.
            byte[] body = new byte[request.Headers.TryGetValue("Content-Length", out length) ? int.Parse(length) : 0];
            // Read can return fewer bytes than asked for, so the loop keeps reading until the
            // whole body has arrived.
            for (int read = 0; read < body.Length;)
                read += stream.Read(body, read, body.Length - read);
            request.Body = Encoding.UTF8.GetString(body);
            return request;
        }

        private static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            int c;
            // Bytes are read up to LF, and CR is dropped. Each byte becomes one char, so only
            // ASCII lines are read correctly.
            while ((c = stream.ReadByte()) >= 0 && c != '\n')
            {
                if (c != '\r')
                    line.Append((char)c);
            }
            return line.ToString();
        }

        /// <summary>
        /// The token endpoint hands out a token; the feed lists the entries; a POST adds an entry
        /// and a PUT answers with the entry it replaced.
        /// </summary>
        private string Answer(Request request)
        {
            // The token path is checked first, whatever the method is.
            if (request.Path == "/token")
                return "{\"access_token\":\"token-1\",\"refresh_token\":\"refresh-1\",\"expires_in\":3600}";
            // GET returns every seeded entry in one Atom feed, whatever the query.
            if (request.Method == "GET")
                return "<feed xmlns=\"http://www.w3.org/2005/Atom\">" + string.Join("", m_Entries) + "</feed>";
            if (request.Method == "POST")
            {
                // A POST always gets back id 222 with page name level-one, whatever its body; the
                // entry is also added to the feed.
                string entry = Entry("222", "level-one");
                m_Entries.Add(entry);
                return entry;
            }
            // Any other method, here PUT, gets an entry whose id is the last path segment; a PUT
            // to .../wiki/333 gets id 333.
            return Entry(request.Path.Substring(request.Path.LastIndexOf('/') + 1), "level-one");
        }

        private AccessToken SignIn()
        {
            // The verifier, redirect URI and code go to the token endpoint; the first test finds
            // code=code-1 in that request's body.
            return Authentication.TryGetAccessToken("verifier", "http://127.0.0.1:1/", "code-1");
        }

        [Fact]
        public void NewPageIsPostedUnderItsParentWithTheSignInToken()
        {
            // Only the parent page is listed, so "Level One" is new and will be POSTed.
            m_Entries.Add(Entry("111", "combats"));
            AccessToken token = SignIn();

            var page = ContentManager.TryEditPage(token, Domain, Site, "Combats", "Level One", HtmlConstruction.GeneratePage(new LevelPage()));

            Assert.Equal("token-1", token.Token);
            Assert.Contains("code=code-1", m_Requests[0].Body);
            Assert.Equal("GET", m_Requests[1].Method);
            // The listing asks for pages only, with kind=webpage.
            Assert.Equal($"/feeds/content/{Domain}/{Site}?kind=webpage", m_Requests[1].Path);
            Request post = m_Requests[2];
            Assert.Equal("POST", post.Method);
            Assert.Equal($"/feeds/content/{Domain}/{Site}", post.Path);
            // The access token from the sign-in is sent as a Bearer header.
            Assert.Equal("Bearer token-1", post.Headers["Authorization"]);
            // The parent link points at the feed URL of entry 111, the seeded Combats page.
            Assert.Contains($"<link rel=\"http://schemas.google.com/sites/2008#parent\" type=\"application/atom+xml\" href=\"{m_Root}/feeds/content/{Domain}/{Site}/111\"", post.Body);
            // The page name "Level One" is sent as level-one.
            Assert.Contains("<sites:pageName>level-one</sites:pageName>", post.Body);
            Assert.Contains("<h3>Ambush &#60;north&#62;</h3>", post.Body);
            // page is the entry that the server returned for the POST.
            Assert.Equal("level-one", HTMLUtility.GetPropertyValueFromNode(page, "sites:pageName"));
        }

        [Fact]
        public void ExistingPageIsReplacedInPlace()
        {
            m_Entries.Add(Entry("111", "combats"));
            // An entry named level-one already exists with id 333, so this publish replaces it.
            m_Entries.Add(Entry("333", "level-one"));

            ContentManager.TryEditPage(SignIn(), Domain, Site, "Combats", "Level One", HtmlConstruction.GeneratePage(new LevelPage()));

            Request put = m_Requests[2];
            Assert.Equal("PUT", put.Method);
            Assert.Equal($"/feeds/content/{Domain}/{Site}/333", put.Path);
            // If-Match "*" replaces the entry whatever version it holds.
            Assert.Equal("*", put.Headers["If-Match"]);
            // Exactly three requests: the replaced page is not also POSTed.
            Assert.Equal(3, m_Requests.Count);
        }

        private class TitledPage : LevelPage
        {
            /// <summary>
            /// Only the title changes, and its ampersand must be escaped in the body.
            /// </summary>
            public override string PageTitle => "Ambushes & Traps";
        }

        [Fact]
        public void APageTitleIsSentAsText()
        {
            m_Entries.Add(Entry("111", "combats"));

            ContentManager.TryEditPage(SignIn(), Domain, Site, "Combats", "Level One", HtmlConstruction.GeneratePage(new TitledPage()));

            // The title is sent as text, with & written as &#38;.
            Assert.Contains("<title>Ambushes &#38; Traps</title>", m_Requests[2].Body);
        }

        [Fact]
        public void MissingParentPageStopsThePublishing()
        {
            // No entries are seeded, so the listing has no Combats parent and a ContentException
            // is thrown.
            Assert.Throws<ContentException>(() =>
                ContentManager.TryEditPage(SignIn(), Domain, Site, "Combats", "Level One", HtmlConstruction.GeneratePage(new LevelPage())));
            // Only the token request and the listing were sent; nothing was posted.
            Assert.Equal(2, m_Requests.Count);
        }
    }
}
