using System;
using System.IO;
using System.Net;
using System.Text;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GoogleSitesPlugin.GSites
{
    /// <summary>
    /// OAuth installed-app flow: a browser sign-in with PKCE and a loopback redirect, then a code
    /// exchange.
    /// </summary>
    public static class Authentication
    {
        /// <summary>
        /// The state and verifier are random per call; the challenge is the unpadded base64url
        /// SHA-256 of the verifier, which matches the "S256" method passed on.
        /// </summary>
        public static AccessToken GetAccessTokenSimple()
        {
            string temp_state = WebUtility.RandomDataBase64url(32);
            string temp_codeverifier = WebUtility.RandomDataBase64url(32);
            string temp_codechallenge = WebUtility.Base64urlencodeNoPadding(WebUtility.sha256(temp_codeverifier));
            // A random free loopback port serves as the redirect target; the same URI must be sent
            // again in the token exchange.
            string temp_redirectURI = $"http://{IPAddress.Loopback}:{WebUtility.GetRandomUnusedPort()}/";
            string temp_authcode = TryAuthenticateInBrowser(temp_state, temp_codechallenge, "S256", temp_codeverifier, temp_redirectURI);
            AccessToken temp_token = TryGetAccessToken(temp_codeverifier, temp_redirectURI, temp_authcode);
            return temp_token;
        }

        /// <summary>
        /// Performs the task of opening the browser and get the permissions from the user, from which the authentication can be received.
        /// </summary>
        /// <param name="state">State that is sent for Google to validate that nothing has changed.</param>
        /// <param name="code_challenge">Challenge that Google will use to ensure that the code_verifier sent is a match</param>
        /// <param name="code_challenge_method">Cryptographic method for challenge</param>
        /// <param name="code_verifier">Random string for code cryptography back-and-forth</param>
        /// <param name="redirectURI">Given URI that will send the authentication back to the app as a request to the localhost</param>
        /// <returns>Full code needed for the next query to retrieve the authentication token</returns>
        public static string TryAuthenticateInBrowser(string state, string code_challenge, string code_challenge_method, string code_verifier, string redirectURI)
        {
            // Now, we send the request to get the authentication code for access token retrieval
            // Initialize an HTTPListener on the redirect URI
            HttpListener http = new HttpListener();
            // The listener starts before the browser opens, so the redirect cannot arrive before
            // anything is listening.
            http.Prefixes.Add(redirectURI);
            http.Start();

            // Start browser for authorization request
            System.Diagnostics.Process.Start($@"{ClientConfiguration.s_AuthorizationEndpoint}?response_type=code&scope={ClientConfiguration.s_ScopeURI}&redirect_uri={Uri.EscapeDataString(redirectURI)}&client_id={ClientConfiguration.s_ClientID}&state={state}&code_challenge={code_challenge}&code_challenge_method={code_challenge_method}");

            // Block for Google response from authorization request
            HttpListenerContext context = http.GetContext();

            // Send response code to browser
            HttpListenerResponse response = context.Response;
            // The page tells the user to go back to the app and redirects the browser after 10
            // seconds.
            string responseString = String.Format("<html><head><meta http-equiv='refresh' content='10;url=https://google.com'></head><body>Please return to the app.</body></html>");
            byte[] buffer = System.Text.Encoding.UTF8.GetBytes(responseString);
            response.ContentLength64 = buffer.Length;
            System.IO.Stream responseStream = response.OutputStream;
            responseStream.Write(buffer, 0, buffer.Length);
            responseStream.Close();
            // The listener stops after the first request, so only one redirect is ever handled per
            // sign-in.
            http.Stop();
            Console.WriteLine("HTTP server stopped.");

            // Validate state response from authorization request
            if (context.Request.QueryString.Get("error") != null)
            {
                throw new Exceptions.AuthenticationException(String.Format("OAuth authorization error: {0}.", context.Request.QueryString.Get("error")));
            }
            // The error check above comes first, because an error redirect can carry no code at
            // all.
            if (context.Request.QueryString.Get("code") == null || context.Request.QueryString.Get("state") == null)
            {
                throw new Exceptions.AuthenticationException($"Malformed authorization response. {context.Request.QueryString}");
            }

            // Extract the query code and ensure state =  state sent
            string code = context.Request.QueryString.Get("code");
            string incoming_state = context.Request.QueryString.Get("state");

            // Compares the received state to the expected value, to ensure that
            // this app made the request which resulted in authentication
            if (incoming_state != state)
            {
                throw new Exceptions.AuthenticationException($"Received request with invalid state ({incoming_state})");
            }
            return code;
        }
        /// <summary>
        /// Exchanges the authorization code and its verifier for tokens; the redirect URI must
        /// equal the one used at sign-in.
        /// </summary>
        public static AccessToken TryGetAccessToken(string code_verifier, string redirectURI, string auth_code)
        {
            string tokenRequestBody = $"code={auth_code}&redirect_uri={Uri.EscapeDataString(redirectURI)}&client_id={ClientConfiguration.s_ClientID}&code_verifier={code_verifier}&client_secret={ClientConfiguration.s_ClientSecret}&scope=&grant_type=authorization_code";
            // sends the request
            HttpWebRequest tokenRequest = (HttpWebRequest)WebRequest.Create(ClientConfiguration.s_TokenRequestURI);
            tokenRequest.Method = "POST";
            tokenRequest.ContentType = "application/x-www-form-urlencoded";
            tokenRequest.Accept = "Accept=text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
            byte[] _byteVersion = Encoding.ASCII.GetBytes(tokenRequestBody);
            tokenRequest.ContentLength = _byteVersion.Length;
            Stream stream = tokenRequest.GetRequestStream();
            stream.Write(_byteVersion, 0, _byteVersion.Length);
            stream.Close();
            // gets the response
            WebResponse tokenResponse = tokenRequest.GetResponse();
            using (StreamReader reader = new StreamReader(tokenResponse.GetResponseStream()))
            {
                // reads response body
                string responseText = reader.ReadToEnd();
                // Converts to dictionary object
                Dictionary<string, string> tokenEndpointDecoded = JsonConvert.DeserializeObject<Dictionary<string, string>>(responseText);
                // Extracts the access token
                AccessToken createdToken = new AccessToken { Token = tokenEndpointDecoded["access_token"], RefreshToken = tokenEndpointDecoded["refresh_token"], TotalLifetime = Convert.ToInt32(tokenEndpointDecoded["expires_in"]) };

                return createdToken;
            }
        }
        /// <summary>
        /// Requests a new access token and carries the old refresh token over, since the refresh
        /// response is not read for one.
        /// </summary>
        public static AccessToken TryRefreshAccessToken(AccessToken expiredToken)
        {
            var requestString = $"client_id={ClientConfiguration.s_ClientID}&client_secret={ClientConfiguration.s_ClientSecret}&refresh_token={expiredToken.RefreshToken}&grant_type=refresh_token";

            var tokenRequest = (HttpWebRequest)WebRequest.Create(ClientConfiguration.s_TokenRequestURI);
            tokenRequest.Method = "POST";
            tokenRequest.ContentType = "application/x-www-form-urlencoded";
            tokenRequest.Accept = "Accept=text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
            byte[] _byteVersion = Encoding.ASCII.GetBytes(requestString);
            tokenRequest.ContentLength = _byteVersion.Length;
            Stream stream = tokenRequest.GetRequestStream();
            stream.Write(_byteVersion, 0, _byteVersion.Length);
            stream.Close();

            //gets the response
            using (StreamReader reader = new StreamReader(tokenRequest.GetResponse().GetResponseStream()))
            {
                // reads response body
                string responseText = reader.ReadToEnd();

                // converts to dictionary object
                Dictionary<string, string> tokenEndpointDecoded = JsonConvert.DeserializeObject<Dictionary<string, string>>(responseText);

                // extracts the access token
                var newToken = new AccessToken { Token = tokenEndpointDecoded["access_token"], RefreshToken = expiredToken.RefreshToken, TotalLifetime = Convert.ToInt32(tokenEndpointDecoded["expires_in"]) };

                return newToken;
            }
        }
    }
}
