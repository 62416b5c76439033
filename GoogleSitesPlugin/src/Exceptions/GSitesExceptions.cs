using System;

namespace GoogleSitesPlugin.GSites.Exceptions
{
    /// <summary>
    /// Thrown when the browser sign-in returns an error, a malformed answer or a foreign state.
    /// </summary>
    public class AuthenticationException : Exception
    {
        public AuthenticationException(string message) : base(message) { }
    }

    /// <summary>
    /// Thrown when a page cannot be placed on the site, e.g. its parent page is missing.
    /// </summary>
    public class ContentException : Exception
    {
        public ContentException(string message) : base(message) { }
    }

    /// <summary>
    /// Thrown when a page's visit leaves the document unbalanced.
    /// </summary>
    public class HTMLVisitorException : Exception
    {
        public HTMLVisitorException(string message) : base(message) { }
    }
}
