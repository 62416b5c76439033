/*
 * Holds plain speaker data types. MSpeakerDefinition is a read-only record of one speaker,
 * MSpeakerFoundEvent carries a list of such definitions, and MSpeakerGroup is a mutable group
 * identified by UUID that collects definitions. Values are set by their creators and read back
 * through properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace AlreRio
{
    public class MSpeakerDefinition
    {
        private string m_DisplayName;
        private string m_UUID;
        private string m_Location;
        private string m_Mod;
        private string m_Group;

        /// <summary>
        /// The group comes first in the argument list, ahead of the display name.
        /// </summary>
        public MSpeakerDefinition(string group, string displayName, string uuid, string location, string mod)
        {
            m_DisplayName = displayName;
            m_UUID = uuid;
            m_Location = location;
            m_Mod = mod;
            m_Group = group;
        }

        public override string ToString()
        {
            // Group is left out of the text. For example, name "A", UUID "u1", location "L" and
            // mod "M" give "Name: A; UUID: u1; Location: L; Mod: M".
            return "Name: " + m_DisplayName + "" + "; UUID: " + m_UUID + "; Location: " + m_Location + "; Mod: " + m_Mod;
        }

        public string Group
        {
            get
            {
                return m_Group;
            }
        }

        public String DisplayName
        {
            get
            {
                return m_DisplayName;
            }
        }

        public String UUID
        {
            get
            {
                return m_UUID;
            }
        }

        public String Location
        {
            get
            {
                return m_Location;
            }
        }

        public String Mod
        {
            get
            {
                return m_Mod;
            }
        }
    }

    public class MSpeakerFoundEvent
    {
        private List<MSpeakerDefinition> m_FoundSpeakers;

        public MSpeakerFoundEvent()
        {
            // FoundSpeakers stays null until a list is assigned, so readers must handle null.
            this.m_FoundSpeakers = null;
        }

        public List<MSpeakerDefinition> FoundSpeakers
        {
            get
            {
                return this.m_FoundSpeakers;
            }

            set
            {
                this.m_FoundSpeakers = value;
            }
        }
    }

    /// <summary>
    /// Groups are identified by UUID alone: two groups with equal UUIDs compare equal and hash
    /// alike, whatever their names or speakers. UUID must be set before any comparison or hashing,
    /// because Equals, == and GetHashCode call methods on it. Changing it while a group is a key in
    /// a hashed collection leaves the group filed under its old hash.
    /// </summary>
    public class MSpeakerGroup
    {
        private string m_DisplayName;
        private string m_UUID;
        private string m_Description;
        private string m_OverrideSpeakerUuid;
        private string m_Mod;
        private List<MSpeakerDefinition> m_Speakers;

        public MSpeakerGroup()
        {
            m_Speakers = new List<MSpeakerDefinition>();
        }

        public override string ToString()
        {
            // Returns the display name, which is null until it is set.
            return m_DisplayName;
        }

        public override bool Equals(object obj)
        {
            // Requires the exact same runtime type, so a subclass instance never equals a base
            // MSpeakerGroup here; == does not make this check.
            if (Object.ReferenceEquals(obj, null) || this.GetType() != obj.GetType())
            {
                return false;
            }

            return m_UUID.Equals(((MSpeakerGroup)obj).m_UUID);
        }

        public static bool operator ==(MSpeakerGroup a, MSpeakerGroup other)
        {
            // Two nulls are equal and a single null is unequal, so a comparison with null never
            // reaches the UUID.
            if (Object.ReferenceEquals(a, null) && Object.ReferenceEquals(other, null))
            {
                return true;
            }

            if (Object.ReferenceEquals(a, null) || Object.ReferenceEquals(other, null))
            {
                return false;
            }

            return a.m_UUID.Equals(other.m_UUID);
        }

        public static bool operator !=(MSpeakerGroup a, MSpeakerGroup other)
        {
            return !(a == other);
        }

        public override int GetHashCode()
        {
            return m_UUID.GetHashCode();
        }

        public List<MSpeakerDefinition> GetSpeakers()
        {
            // Returns the group's own list, not a copy, so callers that change it change the
            // group.
            return m_Speakers;
        }

        public void AddSpeaker(MSpeakerDefinition sp)
        {
            m_Speakers.Add(sp);
        }

        public string DisplayName
        {
            get
            {
                return m_DisplayName;
            }

            set
            {
                m_DisplayName = value;
            }
        }

        public string UUID
        {
            get
            {
                return m_UUID;
            }

            set
            {
                m_UUID = value;
            }
        }

        public string Description
        {
            get
            {
                return m_Description;
            }

            set
            {
                m_Description = value;
            }
        }

        public string OverrideSpeakerUuid
        {
            get
            {
                return m_OverrideSpeakerUuid;
            }

            set
            {
                m_OverrideSpeakerUuid = value;
            }
        }

        public string Mod
        {
            get
            {
                return m_Mod;
            }

            set
            {
                m_Mod = value;
            }
        }
    }
}
