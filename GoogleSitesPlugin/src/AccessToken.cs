/*
 * Stores an OAuth access token, its refresh token and its lifetime in seconds, and derives expiry
 * from local time at construction: created at 10:00:00 with TotalLifetime 3600, ExpirationTime is
 * 11:00:00 and IsExpired turns true only once DateTime.Now passes it.
 */
using System;

namespace GoogleSitesPlugin.GSites
{
    public class AccessToken
    {
        public AccessToken()
        {
            CreationTime = DateTime.Now;
        }
        public string Token
        {
            get; set;
        }
        public string RefreshToken
        {
            get; set;
        }
        public DateTime CreationTime
        {
            get;
            private set;
        }
        public int TotalLifetime
        {
            set; get;
        }
        public DateTime ExpirationTime
        {
            get
            {
                return CreationTime.AddSeconds(TotalLifetime);
            }
        }
        public bool IsExpired
        {
            get { return DateTime.Now > ExpirationTime; }
        }
    }
}
