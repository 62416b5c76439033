/*
 * Keeps one shared list of speaker groups behind a singleton and answers lookups on it, loading
 * the list through LoadSpeakerGroups when a query finds it empty.
 */
using AlreRio;
using System;
using System.Collections.Generic;

namespace EoCPlugin
{
	public partial class MSpeakerGroupManager
	{
		private IDialogGameImports m_GameImports;

		public static MSpeakerGroupManager Instance { get; } = new MSpeakerGroupManager();

		public List<MSpeakerGroup> GetAvailableSpeakerGroups()
		{
			// Loading runs only while the list is empty, so a group added earlier through
			// AddSpeakerGroup prevents it; a failed load returns null.
			if (m_LoadedSpeakerGroups.Count == 0 && !LoadSpeakerGroups())
			{
				return null;
			}
			return m_LoadedSpeakerGroups;
		}

		public List<MSpeakerGroup> GetAvailableSpeakerGroupsWithoutLoad()
		{
			return m_LoadedSpeakerGroups;
		}

		public void AddSpeakerGroup(MSpeakerGroup speakerGroup)
		{
			// No duplicate check; with duplicates, lookups return the first one added.
			m_LoadedSpeakerGroups.Add(speakerGroup);
		}

		public MSpeakerGroup GetSpeakerGroupByUUID(string uuid)
		{
			if (m_LoadedSpeakerGroups.Count == 0 && !LoadSpeakerGroups())
			{
				return null;
			}
			foreach (MSpeakerGroup loadedSpeakerGroup in m_LoadedSpeakerGroups)
			{
				// Ordinal, case-sensitive string match; the first group with that UUID is
				// returned.
				if (loadedSpeakerGroup.UUID.Equals(uuid))
				{
					return loadedSpeakerGroup;
				}
			}
			return null;
		}

		public MSpeakerGroup GetSpeakerGroupByName(string name)
		{
			if (m_LoadedSpeakerGroups.Count == 0 && !LoadSpeakerGroups())
			{
				return null;
			}
			foreach (MSpeakerGroup loadedSpeakerGroup in m_LoadedSpeakerGroups)
			{
				if (loadedSpeakerGroup.DisplayName.Equals(name))
				{
					return loadedSpeakerGroup;
				}
			}
			return null;
		}

		public void SetDialogGameImports(IDialogGameImports gameImports)
		{
			m_GameImports = gameImports;
		}

		private readonly List<MSpeakerGroup> m_LoadedSpeakerGroups = new List<MSpeakerGroup>();

		private MSpeakerGroupManager()
		{
		}
	}
}
