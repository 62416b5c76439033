/*
 * Holds the OAuth client credentials, endpoints and requested scope as mutable static fields, read
 * by Authentication when it builds the browser authorization URL and the token requests.
 */
namespace GoogleSitesPlugin.GSites
{
    /// <summary>
    /// Configurable object for InstalledAppFlow request
    /// </summary>
    public static class ClientConfiguration
    {
        public static string s_ClientID = "YOUR_CLIENT_ID.apps.googleusercontent.com";
        public static string s_ClientSecret = "YOUR_CLIENT_SECRET";
        public static string s_AuthorizationEndpoint = "https://accounts.google.com/o/oauth2/v2/auth";
        public static string s_TokenEndpoint = "https://www.googleapis.com/oauth2/v4/token";
        public static string s_UserInfoEndpoint = "https://www.googleapis.com/oauth2/v3/userinfo";
        public static string s_ScopeURI = @"https://sites.google.com/feeds/";
        /// <summary>
        /// Authentication posts both the code exchange and the refresh request to this address.
        /// </summary>
        public static string s_TokenRequestURI = "https://www.googleapis.com/oauth2/v4/token";
    }
}
