/*
 * Builds the dialogue work units for one speaker of a generation run, adding one document to each
 * of four output lists: audio objects, switches, events and sound banks. The steps depend on each
 * other, so for one speaker the order must be audio, then events, then bank. GenerateAudioOutput
 * fills m_Sounds, GenerateEventOutput reads it and fills m_Events, and GenerateBankOutput reads
 * m_Events. The event and bank steps also take the root ID of the newest audio or event document,
 * so a second speaker must not start before the first has finished. The switch output stands
 * apart. The constructors at the end set up the output lists and dictionaries of the thread-local
 * and shared generation and parse data.
 */
using System.Collections.Generic;
using System.IO;
using wxml;

namespace EoCPlugin.WwiseGeneration
{
	public partial class WwiseThreadLocalGenerateWwiseData
	{
		// Sound name and ID of each line (by text ID) of the speaker being generated, read by the
		// event output; event name and ID, read by the bank output.
		private readonly Dictionary<string, WwiseAudioItemReference> m_Sounds = new Dictionary<string, WwiseAudioItemReference>();
		/// <summary>
		/// Cleared at the start of each event output, so it only ever holds the current speaker's
		/// events.
		/// </summary>
		private readonly List<WwiseAudioItemReference> m_Events = new List<WwiseAudioItemReference>();

		public WwiseThreadLocalGenerateWwiseData(WwiseThreadSharedGenerateWwiseData data)
		{
			m_Data = data;
			m_AudioOutput = new List<WwiseDocument>();
			m_SyncOutput = new List<WwiseDocument>();
			m_EventOutput = new List<WwiseDocument>();
			m_BankOutput = new List<WwiseDocument>();
		}

		/// <summary>
		/// Every call draws two fresh IDs, one for the document and one for its root work unit. The
		/// file goes under the project's subfolder, so the speaker "Guard" gives the subfolder
		/// followed by "Guard.wwu".
		/// </summary>
		private WwiseDocument CreateDocument(string type, string name, string parentID)
		{
			WwiseDocument document = new WwiseDocument();
			document.m_ID = DialogWwiseFileGenerator.GenerateID();
			document.m_ParentID = parentID;
			document.m_Type = type;
			document.m_FilePath = m_Data.m_Constants.m_SubFolder + name + ".wwu";
			document.m_Root = new WwiseWorkUnit(name, DialogWwiseFileGenerator.GenerateID(), parentID);
			return document;
		}

		/// <summary>
		/// One work unit per speaker: an actor mixer holding a voice sound per line, routed by the
		/// line's priority.
		/// </summary>
		private void GenerateAudioOutput(int listIndex)
		{
			WwiseProjectStateConstants constants = m_Data.m_Constants;
			string speaker = m_Data.m_SpeakerList[listIndex];
			WwiseDocument document = CreateDocument("AudioObjects", speaker, constants.m_AudioWorkUnitID);
			WwiseAudioObject mixer = new WwiseAudioObject();
			mixer.InitActorMixer(speaker, DialogWwiseFileGenerator.GenerateID());
			mixer.m_References.AddRange(constants.m_BaseReferences);
			// Cleared for each speaker, so the event output only finds the sounds of the speaker
			// just generated.
			m_Sounds.Clear();
			foreach (DialogWwiseLine line in m_Data.m_Input[speaker])
			{
				// The sound is named after the audio file without its folder or extension:
				// "lines/guard_01.wav" gives "guard_01", and later the event "Play_guard_01".
				string name = Path.GetFileNameWithoutExtension(line.m_FileName);
				WwiseAudioObject sound = new WwiseAudioObject();
				sound.InitSound(name, DialogWwiseFileGenerator.GenerateID());
				sound.m_Comment = line.m_SpeakerName + ": " + line.m_Text;
				// The priority's integer value indexes the attenuation and output reference
				// arrays, so every priority value needs an entry in both.
				sound.m_References.Add(constants.m_AttenuationReference[(int)line.m_Priority]);
				sound.m_References.Add(constants.m_OutputReference[(int)line.m_Priority]);
				WwiseAudioObject source = new WwiseAudioObject();
				source.InitSource(name, DialogWwiseFileGenerator.GenerateID(), "English", line.m_FileName);
				sound.m_Childs.Add(source);
				// The sound's active source is set to the single child source just created, by
				// name and ID.
				sound.m_ActiveSource.m_Name = source.m_Name;
				sound.m_ActiveSource.m_ID = source.m_ID;
				mixer.m_Childs.Add(sound);
				// Keyed by text ID, so a second line with the same text ID replaces the first
				// line's entry.
				m_Sounds[line.m_TextID] = new WwiseAudioItemReference { m_Name = name, m_ID = sound.m_ID };
			}
			document.m_Childeren.Add(mixer);
			m_AudioOutput.Add(document);
		}

		/// <summary>
		/// A switch group per speaker with a switch per line (by text ID).
		/// </summary>
		private void GenerateSyncOutput(uint listIndex)
		{
			string speaker = m_Data.m_SpeakerList[(int)listIndex];
			WwiseDocument document = CreateDocument("Switches", speaker, m_Data.m_Constants.m_SwitchWorkUnitID);
			WwiseGameSyncObject group = new WwiseGameSyncObject();
			group.InitSwitchGroup(speaker, DialogWwiseFileGenerator.GenerateID());
			foreach (DialogWwiseLine line in m_Data.m_Input[speaker])
			{
				WwiseGameSyncObject item = new WwiseGameSyncObject();
				item.InitSwitch(line.m_TextID, DialogWwiseFileGenerator.GenerateID());
				group.m_Childs.Add(item);
			}
			document.m_Childeren.Add(group);
			m_SyncOutput.Add(document);
		}

		/// <summary>
		/// A folder per speaker with a "Play_" event per line that plays the line's sound.
		/// </summary>
		private void GenerateEventOutput(uint listIndex)
		{
			string speaker = m_Data.m_SpeakerList[(int)listIndex];
			WwiseDocument document = CreateDocument("Events", speaker, m_Data.m_Constants.m_EventRootDocumentID);
			WwiseEventObject folder = new WwiseEventObject();
			folder.InitFolder(speaker, DialogWwiseFileGenerator.GenerateID());
			m_Events.Clear();
			foreach (DialogWwiseLine line in m_Data.m_Input[speaker])
			{
				// Throws if the text ID has no sound, so this must run after GenerateAudioOutput
				// for the same speaker and the same input.
				WwiseAudioItemReference sound = m_Sounds[line.m_TextID];
				WwiseEventObject play = new WwiseEventObject();
				play.InitEvent("Play_" + sound.m_Name, DialogWwiseFileGenerator.GenerateID());
				WwiseEventObject action = new WwiseEventObject();
				action.InitAction("", DialogWwiseFileGenerator.GenerateID(), "Play");
				action.m_ObjectRef = new WwiseEventObject();
				// The reference names the sound's work unit by the root ID of the last audio
				// document, which is the current speaker's only if the audio output ran just
				// before.
				action.m_ObjectRef.InitObjectReference(sound.m_Name, sound.m_ID, m_AudioOutput[m_AudioOutput.Count - 1].m_Root.m_ID);
				play.m_Childs.Add(action);
				folder.m_Childs.Add(play);
				m_Events.Add(new WwiseAudioItemReference { m_Name = play.m_Name, m_ID = play.m_ID });
			}
			document.m_Childeren.Add(folder);
			m_EventOutput.Add(document);
		}

		/// <summary>
		/// A sound bank per speaker that includes the speaker's events.
		/// </summary>
		private void GenerateBankOutput(uint listIndex)
		{
			string speaker = m_Data.m_SpeakerList[(int)listIndex];
			WwiseDocument document = CreateDocument("SoundBanks", speaker, m_Data.m_Constants.m_BankWorkUnitID);
			WwiseSoundbankObject bank = new WwiseSoundbankObject();
			bank.InitSoundBank(speaker, DialogWwiseFileGenerator.GenerateID());
			// The last event document is the one GenerateEventOutput just added for this speaker,
			// and m_Events holds its play events.
			string eventUnit = m_EventOutput[m_EventOutput.Count - 1].m_Root.m_ID;
			foreach (WwiseAudioItemReference playEvent in m_Events)
			{
				WwiseSoundbankObject reference = new WwiseSoundbankObject();
				reference.InitObjectReference(playEvent.m_Name, playEvent.m_ID, eventUnit);
				bank.m_ObjectInclusionList.Add(reference);
			}
			document.m_Childeren.Add(bank);
			m_BankOutput.Add(document);
		}
	}

	public partial class WwiseThreadSharedGenerateWwiseData
	{
		public WwiseThreadSharedGenerateWwiseData()
		{
			m_AudioOutput = new List<WwiseDocument>();
			m_SyncOutput = new List<WwiseDocument>();
			m_EventOutput = new List<WwiseDocument>();
			m_BankOutput = new List<WwiseDocument>();
		}
	}

	internal partial class WwiseParseInputThreadLocalData
	{
		public WwiseParseInputThreadLocalData(WwiseParseInputThreadSharedData data)
		{
			m_Data = data;
			m_Output = new Dictionary<string, List<DialogWwiseLine>>();
		}
	}

	internal partial class WwiseParseInputThreadSharedData
	{
		public WwiseParseInputThreadSharedData()
		{
			m_Output = new Dictionary<string, List<DialogWwiseLine>>();
		}
	}
}
