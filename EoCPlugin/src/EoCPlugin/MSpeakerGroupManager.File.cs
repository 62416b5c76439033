/*
 * Keeps the active mod's speaker groups in SpeakerGroups.xml in the default dialog directory. The
 * file has Group elements with UUID, Name, Description, OverrideSpeaker and Mod attributes, and
 * Speaker children with UUID, Name, Location and Mod. Loading replaces m_LoadedSpeakerGroups with
 * the file's content, and saving writes a list and then makes it the loaded list. Both stop when
 * GetSpeakerGroupFile gives an empty path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using AlreRio;

namespace EoCPlugin
{
	public partial class MSpeakerGroupManager
	{
		/// <summary>The speaker group file: SpeakerGroups.xml in the dialog folder of the active mod.</summary>
		public string GetSpeakerGroupFile()
		{
			// With no game imports or no dialog directory the path is empty, which callers treat
			// as having no file.
			string folder = m_GameImports != null ? m_GameImports.GetDefaultDialogDirectory() : "";
			return string.IsNullOrEmpty(folder) ? "" : System.IO.Path.Combine(folder, "SpeakerGroups.xml");
		}

		/// <summary>Reads the speaker groups of the active mod; false when there is no file to read.</summary>
		private bool LoadSpeakerGroups()
		{
			string file = GetSpeakerGroupFile();
			if (file.Length == 0 || !File.Exists(file))
			{
				return false;
			}
			XmlDocument doc = new XmlDocument();
			// A malformed file throws here before the loaded list is cleared, so the earlier
			// groups remain.
			doc.Load(file);
			m_LoadedSpeakerGroups.Clear();
			foreach (XmlElement groupNode in doc.DocumentElement.SelectNodes("Group"))
			{
				MSpeakerGroup group = new MSpeakerGroup();
				group.UUID = groupNode.GetAttribute("UUID");
				group.DisplayName = groupNode.GetAttribute("Name");
				group.Description = groupNode.GetAttribute("Description");
				group.OverrideSpeakerUuid = groupNode.GetAttribute("OverrideSpeaker");
				group.Mod = groupNode.GetAttribute("Mod");
				foreach (XmlElement speaker in groupNode.SelectNodes("Speaker"))
				{
					// Absent attributes read as empty strings, and each speaker takes its group's
					// display name, which is not stored per speaker.
					group.AddSpeaker(new MSpeakerDefinition(group.DisplayName, speaker.GetAttribute("Name"), speaker.GetAttribute("UUID"), speaker.GetAttribute("Location"), speaker.GetAttribute("Mod")));
				}
				m_LoadedSpeakerGroups.Add(group);
			}
			return true;
		}

		/// <summary>Writes the speaker groups to the active mod's file; they become the loaded groups.</summary>
		public bool SaveSpeakerGroups(List<MSpeakerGroup> groups)
		{
			string file = GetSpeakerGroupFile();
			if (file.Length == 0)
			{
				return false;
			}
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement("SpeakerGroups");
			doc.AppendChild(root);
			foreach (MSpeakerGroup group in groups)
			{
				XmlElement groupNode = doc.CreateElement("Group");
				// Nulls are written as empty strings, so they read back as empty, not null.
				groupNode.SetAttribute("UUID", group.UUID ?? "");
				groupNode.SetAttribute("Name", group.DisplayName ?? "");
				groupNode.SetAttribute("Description", group.Description ?? "");
				groupNode.SetAttribute("OverrideSpeaker", group.OverrideSpeakerUuid ?? "");
				groupNode.SetAttribute("Mod", group.Mod ?? "");
				foreach (MSpeakerDefinition speaker in group.GetSpeakers())
				{
					XmlElement speakerNode = doc.CreateElement("Speaker");
					speakerNode.SetAttribute("UUID", speaker.UUID ?? "");
					speakerNode.SetAttribute("Name", speaker.DisplayName ?? "");
					speakerNode.SetAttribute("Location", speaker.Location ?? "");
					speakerNode.SetAttribute("Mod", speaker.Mod ?? "");
					groupNode.AppendChild(speakerNode);
				}
				root.AppendChild(groupNode);
			}
			try
			{
				Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
				// Any failure creating the folder or writing the file returns false and leaves the
				// loaded groups unchanged.
				doc.Save(file);
			}
			catch (Exception)
			{
				return false;
			}
			// Passing the loaded list itself skips the copy, because clearing it first would empty
			// the source before AddRange reads it.
			if (!ReferenceEquals(groups, m_LoadedSpeakerGroups))
			{
				m_LoadedSpeakerGroups.Clear();
				m_LoadedSpeakerGroups.AddRange(groups);
			}
			return true;
		}
	}
}
