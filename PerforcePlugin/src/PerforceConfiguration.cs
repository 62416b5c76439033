/*
 * Holds Perforce connection settings: URI, user, password, workspace, and a command timeout that
 * defaults to sixty seconds.
 */
using System;
using System.Xml.Serialization;

namespace PerforcePlugin
{
    public class PerforceConfiguration
    {
        public string m_Uri;
        public string m_User;
        public string m_Password;
        public string m_WorkSpace;
        public TimeSpan m_CommandTimeout = TimeSpan.FromSeconds(60);
    }
}
