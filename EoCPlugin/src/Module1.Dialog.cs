using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using EoCPlugin;

/// <summary>
/// The native dialog node helpers that the game's dialog nodes and their game data call.
/// </summary>
internal unsafe partial class Module1
{
	/// <summary>A copy of a native dialog node.</summary>
	internal static LSDialogs.DialogNode* CloneDialogNode(LSDialogs.DialogNode* node)
	{
		return LSDialogs.DialogNode.Clone(node);
	}

	internal static ls.FixedString* GetNodeUUID(LSDialogs.DialogNode* node)
	{
		return &node->m_UUID;
	}

	internal static ls.FixedString* GetNodeConstructionInfo(LSDialogs.DialogNode* node)
	{
		return &node->m_ConstructionInfo;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsNodeExclusive(LSDialogs.DialogNode* node)
	{
		return node->m_Exclusive != 0;
	}

	internal static void SetNodeExclusive(LSDialogs.DialogNode* node, [MarshalAs(UnmanagedType.U1)] bool exclusive)
	{
		node->m_Exclusive = (byte)(exclusive ? 1 : 0);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsNodeOptional(LSDialogs.DialogNode* node)
	{
		return node->m_Optional != 0;
	}

	internal static void SetNodeOptional(LSDialogs.DialogNode* node, [MarshalAs(UnmanagedType.U1)] bool optional)
	{
		node->m_Optional = (byte)(optional ? 1 : 0);
	}

	/// <summary>The game data block of a node (made on first use).</summary>
	internal static void* GetNodeGameData(LSDialogs.DialogNode* node)
	{
		return eoc.DialogGameData.Get(node);
	}

	/// <summary>The dialog that holds a node; null while the node is in no dialog.</summary>
	internal static LSDialogs.Dialog* GetNodeDialog(LSDialogs.DialogNode* node)
	{
		return node != null ? LSDialogs.Dialog.FindDialogOf(node) : null;
	}

	/// <summary>Lets the engine see the node changes of a dialog; the stand-in keeps nothing to refresh.</summary>
	internal static void UpdateDialog(LSDialogs.Dialog* dialog)
	{
	}

	internal static ls.FixedString* GetMusicInstrumentSound(eoc.DialogGameData* gameData, eoc.EMusicInstrument instrument)
	{
		return eoc.DialogGameData.GetInstrumentSound(gameData, instrument);
	}

	internal static sbyte* GetStringData(ls.FixedString* value)
	{
		return GetFixedStringChars(value);
	}

	/// <summary>
	/// Resolves a split speaker string into distinct voice names in first-seen order. Empty
	/// entries, unknown groups and speakers with no voice are skipped, and outList is cleared first
	/// so earlier contents never survive.
	/// </summary>
	internal static void GetVoices(string speakers, List<string> outList)
	{
		outList.Clear();

		var speakersArray = speakers.Split(';');
		for (int i = 0; i < speakersArray.Length; i++)
		{
			var item = speakersArray[i];
			if (!String.IsNullOrEmpty(item))
			{
				// Entries starting with "GROUP_" are expanded through their group's speakers. For
				// example, a group containing A and B plus a separate speaker A gives at most two
				// names.
				if (item.StartsWith("GROUP_"))
				{
					SpeakerGroup group = MSpeakerManager.Instance.GetSpeakerGroup(item);
					if (group != null)
					{
						foreach (var speaker in group.Speakers)
						{
							var voice2 = MSpeakerManager.Instance.GetVoiceForSpeaker(speaker);
							if (voice2 != null && !outList.Contains(voice2.Name))
							{
								outList.Add(voice2.Name);
							}
						}
					}
				}
				else
				{
					Voice voice = MSpeakerManager.Instance.GetVoiceForSpeaker(item);
					if (voice != null && !outList.Contains(voice.Name))
					{
						outList.Add(voice.Name);
					}
				}
			}
		}
	}
}
