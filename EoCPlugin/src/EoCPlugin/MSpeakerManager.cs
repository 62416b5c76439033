using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using AlreRio;

namespace EoCPlugin
{
    /// <summary>A named group of speakers ("GROUP_..." in a node's speaker list).</summary>
    public class SpeakerGroup
    {
        public string Name { get; set; } = "";
        public List<string> Speakers { get; set; } = new List<string>();
    }

    /// <summary>A voice (recording actor) and the speakers it speaks for.</summary>
    public class Voice
    {
        public string Name { get; set; } = "";
        public List<string> Speakers { get; set; } = new List<string>();
    }

    /// <summary>
    /// The game's speakers, speaker groups and voices, kept in Speakers.xml in the active mod's
    /// dialog folder; read on first use, written by Save.
    /// </summary>
    public class MSpeakerManager
    {
        /// <summary>The group that holds every speaker; the speaker form lists it as "&lt;ALL&gt;".</summary>
        public const string GroupAll = "GROUP_ALL";

        private static readonly MSpeakerManager s_Instance = new MSpeakerManager();
        private readonly List<string> m_Speakers = new List<string>();
        private readonly List<SpeakerGroup> m_SpeakerGroups = new List<SpeakerGroup>();
        private readonly List<Voice> m_Voices = new List<Voice>();
        private bool m_Loaded;

        public static MSpeakerManager Instance
        {
            get { return s_Instance; }
        }

        private MSpeakerManager()
        {
        }

        /// <summary>True when there are changes not saved yet.</summary>
        public bool Dirty { get; private set; }

        /// <summary>The speaker file; "" while there is no dialog folder.</summary>
        public string FilePath
        {
            get
            {
                IDialogGameImports imports = DialogPlugin.GetGameImports();
                string folder = imports != null ? imports.GetDefaultDialogDirectory() : "";
                return string.IsNullOrEmpty(folder) ? "" : System.IO.Path.Combine(folder, "Speakers.xml");
            }
        }

        public List<string> Speakers
        {
            get { EnsureLoaded(); return m_Speakers; }
        }

        public List<SpeakerGroup> SpeakerGroups
        {
            get { EnsureLoaded(); return m_SpeakerGroups; }
        }

        public List<Voice> Voices
        {
            get { EnsureLoaded(); return m_Voices; }
        }

        private void EnsureLoaded()
        {
            if (!m_Loaded)
                Load();
        }

        /// <summary>Reads the speaker file (nothing when it doesn't exist); unsaved changes are dropped.</summary>
        public void Load()
        {
            m_Loaded = true;
            Dirty = false;
            m_Speakers.Clear();
            m_SpeakerGroups.Clear();
            m_Voices.Clear();
            string file = FilePath;
            if (file.Length == 0 || !File.Exists(file))
                return;
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            foreach (XmlElement speaker in doc.DocumentElement.SelectNodes("Speaker"))
                m_Speakers.Add(speaker.GetAttribute("Name"));
            foreach (XmlElement groupNode in doc.DocumentElement.SelectNodes("Group"))
            {
                SpeakerGroup group = new SpeakerGroup { Name = groupNode.GetAttribute("Name") };
                foreach (XmlElement speaker in groupNode.SelectNodes("Speaker"))
                    group.Speakers.Add(speaker.GetAttribute("Name"));
                m_SpeakerGroups.Add(group);
            }
            foreach (XmlElement voiceNode in doc.DocumentElement.SelectNodes("Voice"))
            {
                Voice voice = new Voice { Name = voiceNode.GetAttribute("Name") };
                foreach (XmlElement speaker in voiceNode.SelectNodes("Speaker"))
                    voice.Speakers.Add(speaker.GetAttribute("Name"));
                m_Voices.Add(voice);
            }
        }

        /// <summary>Writes the speaker file; false when there is no file to write or it can't be written.</summary>
        public bool Save()
        {
            string file = FilePath;
            if (file.Length == 0)
                return false;
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Speakers");
            doc.AppendChild(root);
            foreach (string speaker in Speakers)
                root.AppendChild(SpeakerNode(doc, speaker));
            foreach (SpeakerGroup group in m_SpeakerGroups)
                root.AppendChild(ListNode(doc, "Group", group.Name, group.Speakers));
            foreach (Voice voice in m_Voices)
                root.AppendChild(ListNode(doc, "Voice", voice.Name, voice.Speakers));
            try
            {
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
                doc.Save(file);
            }
            catch (Exception)
            {
                return false;
            }
            Dirty = false;
            return true;
        }

        private static XmlElement SpeakerNode(XmlDocument doc, string name)
        {
            XmlElement node = doc.CreateElement("Speaker");
            node.SetAttribute("Name", name);
            return node;
        }

        private static XmlElement ListNode(XmlDocument doc, string kind, string name, List<string> speakers)
        {
            XmlElement node = doc.CreateElement(kind);
            node.SetAttribute("Name", name);
            foreach (string speaker in speakers)
                node.AppendChild(SpeakerNode(doc, speaker));
            return node;
        }

        public bool IsValidSpeaker(string speaker)
        {
            return Speakers.Contains(speaker);
        }

        public void AddSpeaker(string speaker)
        {
            if (!string.IsNullOrEmpty(speaker) && !Speakers.Contains(speaker))
            {
                m_Speakers.Add(speaker);
                Dirty = true;
            }
        }

        public void RemoveSpeaker(string speaker)
        {
            if (Speakers.Remove(speaker))
                Dirty = true;
        }

        public SpeakerGroup GetSpeakerGroup(string name)
        {
            return SpeakerGroups.FirstOrDefault(g => g.Name == name);
        }

        /// <summary>True when a group holds the speaker.</summary>
        public bool HasSpeakerGroup(string speaker)
        {
            return SpeakerGroups.Any(g => g.Speakers.Contains(speaker));
        }

        /// <summary>Adds a group, or replaces the group of the same name.</summary>
        public void AddSpeakerGroup(SpeakerGroup group)
        {
            RemoveSpeakerGroup(group.Name);
            m_SpeakerGroups.Add(group);
            Dirty = true;
        }

        public void UpdateSpeakerGroup(SpeakerGroup group)
        {
            AddSpeakerGroup(group);
        }

        public void RemoveSpeakerGroup(string name)
        {
            if (SpeakerGroups.RemoveAll(g => g.Name == name) > 0)
                Dirty = true;
        }

        public Voice GetVoice(string name)
        {
            return Voices.FirstOrDefault(v => v.Name == name);
        }

        /// <summary>The voice speaking for a speaker; null when none does.</summary>
        public Voice GetVoiceForSpeaker(string speaker)
        {
            return Voices.FirstOrDefault(v => v.Speakers.Contains(speaker));
        }

        public List<string> GetSpeakersWithoutVoice()
        {
            return Speakers.Where(s => GetVoiceForSpeaker(s) == null).ToList();
        }

        /// <summary>Adds a voice, or replaces the voice of the same name.</summary>
        public void AddVoice(Voice voice)
        {
            RemoveVoice(voice.Name);
            m_Voices.Add(voice);
            Dirty = true;
        }

        public void UpdateVoice(Voice voice)
        {
            AddVoice(voice);
        }

        public void RemoveVoice(string name)
        {
            if (Voices.RemoveAll(v => v.Name == name) > 0)
                Dirty = true;
        }

        /// <summary>Drops the speakers that no longer exist from the groups.</summary>
        public void ValidateGroups()
        {
            foreach (SpeakerGroup group in SpeakerGroups)
            {
                if (group.Speakers.RemoveAll(s => !m_Speakers.Contains(s)) > 0)
                    Dirty = true;
            }
        }

        /// <summary>Drops the speakers that no longer exist from the voices.</summary>
        public void ValidateVoices()
        {
            foreach (Voice voice in Voices)
            {
                if (voice.Speakers.RemoveAll(s => !m_Speakers.Contains(s)) > 0)
                    Dirty = true;
            }
        }
    }
}
