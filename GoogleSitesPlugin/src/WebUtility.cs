/*
 * Helpers that produce random base64url text, hash ASCII strings with SHA-256, and pick a free TCP
 * port on the loopback interface.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

namespace GoogleSitesPlugin.GSites
{
    public static class WebUtility
    {
        public static string RandomDataBase64url(uint length)
        {
            RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
            // length counts random bytes, not output characters: 32 bytes give 44 base64
            // characters ending in one '=', which leaves 43 once the padding is stripped.
            byte[] bytes = new byte[length];
            rng.GetBytes(bytes);
            return Base64urlencodeNoPadding(bytes);
        } // End Func RandomDataBase64url

        public static byte[] sha256(string inputStirng)
        {
            // Encoding.ASCII replaces any non-ASCII character with '?' before hashing.
            byte[] bytes = Encoding.ASCII.GetBytes(inputStirng);
            SHA256Managed sha256 = new SHA256Managed();
            return sha256.ComputeHash(bytes);
        } // End Func sha256

        public static string Base64urlencodeNoPadding(byte[] buffer)
        {
            string base64 = Convert.ToBase64String(buffer);

            // Converts base64 to base64url.
            base64 = base64.Replace("+", "-");
            // Swapping '+' and '/' for '-' and '_' makes the text safe in URLs.
            base64 = base64.Replace("/", "_");
            // Strips padding.
            base64 = base64.Replace("=", "");

            return base64;
        } // End Func Base64urlencodeNoPadding

        public static int GetRandomUnusedPort ()
        {
            // Port 0 lets the operating system choose an unused port, which is read back from the
            // bound endpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        } // End Func GetRandomUnusedPort
    }
}
