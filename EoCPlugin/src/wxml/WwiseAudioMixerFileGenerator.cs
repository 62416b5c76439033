/*
 * Defines in-memory models of Wwise project objects (audio mixer hierarchy, switches, sound banks
 * and events) as plain string fields and child lists for Wwise project files. Each generator class
 * hands Module1.GenerateWwiseFiles a label and the callback that adds one object of its kind. Each
 * model class has Init methods that set the element name, the identity and the lists that element
 * needs. Lists an Init method does not allocate stay null. The remaining classes carry references,
 * properties and switch-grouping entries attached to audio objects.
 */
using AlnoTix;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace wxml
{
	public class WwiseAudioMixerFileGenerator
	{
		/// <summary>
		/// Passes the "AudioMixer" label and the AddAudioMixerObject callback; the other generators
		/// differ only in these two arguments.
		/// </summary>
		public static void GeneratorWwiseFiles(WwiseSharedFileGeneratorDesc doc)
		{
			Module1.GenerateWwiseFiles("AudioMixer", doc, Module1.AddAudioMixerObject);
		}
	}
	/// <summary>
	/// One node of the audio hierarchy; m_ElementName selects what it is, and its lists are
	/// allocated only by InitActorMixer and the Init methods built on it.
	/// </summary>
	public class WwiseAudioObject : WwiseObject
	{
		public string m_ElementName;

		public string m_Name;

		public string m_Type;

		public string m_ID;

		public string m_PersistMode;

		public string m_Comment;

		public string m_Language;

		public string m_AudioFile;

		public List<WwiseAudioProperty> m_Properties;

		public List<WwiseAudioReference> m_References;

		public List<WwiseAudioObject> m_Childs;

		public List<WwiseAudioItemReference> m_Playlist;

		public WwiseAudioGroupingInfo m_GroupingInfo;

		public WwiseAudioItemReference m_ActiveSource;

		/// <summary>
		/// Only name, id, persist mode and element name are set, so all lists stay null for a
		/// work-unit reference.
		/// </summary>
		public void InitWorkUnitRef(string name, string uuid)
		{
			m_Name = name;
			m_ID = uuid;
			m_PersistMode = "Reference";
			m_ElementName = "WorkUnit";
		}

		public void InitActorMixer(string name, string uuid)
		{
			m_Name = name;
			m_ID = uuid;
			m_ElementName = "ActorMixer";
			m_Properties = new List<WwiseAudioProperty>();
			m_References = new List<WwiseAudioReference>();
			m_Childs = new List<WwiseAudioObject>();
		}

		/// <summary>
		/// Reuses InitActorMixer for the three lists, then overrides the element name; this order
		/// matters because InitActorMixer sets the element name too.
		/// </summary>
		public void InitSwitchContainer(string name, string uuid)
		{
			InitActorMixer(name, uuid);
			m_ElementName = "SwitchContainer";
			m_GroupingInfo = new WwiseAudioGroupingInfo();
		}

		/// <summary>
		/// Same pattern as InitSwitchContainer, adding type "Voice" and an empty active source
		/// reference.
		/// </summary>
		public void InitSound(string name, string uuid)
		{
			InitActorMixer(name, uuid);
			m_Type = "Voice";
			m_ElementName = "Sound";
			m_ActiveSource = new WwiseAudioItemReference();
		}

		/// <summary>
		/// A source allocates no lists, so m_Childs stays null for it.
		/// </summary>
		public void InitSource(string name, string uuid, string lang, string file)
		{
			m_Name = name;
			m_ID = uuid;
			m_Language = lang;
			m_AudioFile = file;
			m_ElementName = "AudioFileSource";
		}
	}
	public class WwiseAudioReference
	{
		public string m_Type;

		public string m_Name;

		public string m_ID;

		public string m_WorkUnit;

		public WwiseAudioReference(string type, string name, string id, string wu)
		{
			m_Type = type;
			m_Name = name;
			m_ID = id;
			m_WorkUnit = wu;
		}
	}
	public class WwiseRTPCReference
	{
		public string m_Name;

		public string m_ID;

		public string m_WorkUnit;

		public WwiseRTPCReference(string name, string id, string wu)
		{
			m_Name = name;
			m_ID = id;
			m_WorkUnit = wu;
		}
	}
	public class WwiseAudioProperty
	{
		public string m_Name;

		public string m_Type;

		public string m_Value;

		public bool m_AsValueList;

		public WwiseRTPCReference m_RTPC;
	}
	public class WwiseAudioItemReference
	{
		public string m_Name;

		public string m_ID;
	}
	public class WwiseAudioGroupingInfoItem
	{
		public string m_SwitchName;

		public string m_SwitchID;

		public string m_AudioName;

		public string m_AudioID;
	}
	/// <summary>
	/// m_Items is readonly and created here, so entries are added to this one list rather than
	/// replacing it.
	/// </summary>
	public class WwiseAudioGroupingInfo
	{
		public string m_GroupName;

		public string m_GroupID;

		public readonly List<WwiseAudioGroupingInfoItem> m_Items = new List<WwiseAudioGroupingInfoItem>();
	}
}
namespace wxml
{
	/// <summary>
	/// Same call pattern as the audio mixer generator, with the "Switches" label and
	/// AddGameSyncObject.
	/// </summary>
	public class WwiseGameSyncFileGenerator
	{
		public static void GeneratorWwiseFiles(WwiseSharedFileGeneratorDesc desc)
		{
			Module1.GenerateWwiseFiles("Switches", desc, Module1.AddGameSyncObject);
		}
	}
	public class WwiseGameSyncObject : WwiseObject
	{
		public string m_ElementName;

		public string m_Name;

		public string m_ID;

		public string m_PersistMode;

		public string m_Comment;

		public List<WwiseGameSyncObject> m_Childs;

		public void InitWorkUnitRef(string name, string id)
		{
			m_ElementName = "WorkUnit";
			m_PersistMode = "Reference";
			m_Name = name;
			m_ID = id;
		}

		/// <summary>
		/// Only switch groups get a child list; switches and work-unit references leave m_Childs
		/// null.
		/// </summary>
		public void InitSwitchGroup(string name, string id)
		{
			m_ElementName = "SwitchGroup";
			m_Name = name;
			m_ID = id;
			m_Childs = new List<WwiseGameSyncObject>();
		}

		public void InitSwitch(string name, string id)
		{
			m_ElementName = "Switch";
			m_Name = name;
			m_ID = id;
		}
	}
	public class WwiseSoundbankObject : WwiseObject
	{
		public string m_ElementName;

		public string m_Name;

		public string m_ID;

		public string m_PersistMode;

		public string m_Comment;

		public string m_WorkUnit;

		public string m_Filter;

		public string m_Origin;

		public List<WwiseSoundbankObject> m_ObjectInclusionList;

		public List<WwiseSoundbankObject> m_ObjectExclusionList;

		public List<WwiseSoundbankObject> m_GameSyncExclusionList;

		public void InitWorkUnitRef(string name, string id)
		{
			m_ElementName = "WorkUnit";
			m_Name = name;
			m_ID = id;
			m_PersistMode = "Reference";
		}

		/// <summary>
		/// Allocates the inclusion, exclusion and game sync exclusion lists of
		/// WwiseSoundbankObject, such as entries made by InitObjectReference.
		/// </summary>
		public void InitSoundBank(string name, string id)
		{
			m_ElementName = "SoundBank";
			m_Name = name;
			m_ID = id;
			m_ObjectInclusionList = new List<WwiseSoundbankObject>();
			m_ObjectExclusionList = new List<WwiseSoundbankObject>();
			m_GameSyncExclusionList = new List<WwiseSoundbankObject>();
		}

		/// <summary>
		/// Every reference made here gets the fixed filter "7" and origin "Manual".
		/// </summary>
		public void InitObjectReference(string name, string id, string wu)
		{
			m_ElementName = "ObjectRef";
			m_Name = name;
			m_ID = id;
			m_WorkUnit = wu;
			m_Filter = "7";
			m_Origin = "Manual";
		}
	}
	public class WwiseSoundBankFileGenerator
	{
		public static void GeneratorWwiseFiles(WwiseSharedFileGeneratorDesc desc)
		{
			Module1.GenerateWwiseFiles("SoundBanks", desc, Module1.AddSoundBankObject);
		}
	}
	public class WwiseEventObject : WwiseObject
	{
		public string m_ElementName;

		public string m_Name;

		public string m_ID;

		public string m_PersistMode;

		public string m_Comment;

		public string m_WorkUnit;

		public string m_Type;

		public string m_Scope;

		public string m_Global;

		public WwiseEventObject m_ObjectRef;

		public List<WwiseEventObject> m_Childs;

		public List<WwiseEventObject> m_Elements;

		/// <summary>
		/// Unlike the other InitWorkUnitRef methods, this one also allocates m_Childs, so an event
		/// work-unit reference can hold children.
		/// </summary>
		public void InitWorkUnitRef(string name, string id)
		{
			m_ElementName = "WorkUnit";
			m_PersistMode = "Reference";
			m_Name = name;
			m_ID = id;
			m_Childs = new List<WwiseEventObject>();
		}

		public void InitFolder(string name, string id)
		{
			m_ElementName = "Folder";
			m_Name = name;
			m_ID = id;
			m_Childs = new List<WwiseEventObject>();
		}

		public void InitEvent(string name, string id)
		{
			m_ElementName = "Event";
			m_Name = name;
			m_ID = id;
			m_Childs = new List<WwiseEventObject>();
		}

		/// <summary>
		/// The flag is stored as the lowercase text "true" or "false"; MarshalAs U1 marks the bool
		/// as a one-byte value for interop.
		/// </summary>
		public void InitElement(string id, [MarshalAs(UnmanagedType.U1)] bool global)
		{
			m_ElementName = "Element";
			m_ID = id;
			m_Global = (global ? "true" : "false");
		}

		/// <summary>
		/// Actions default to scope "One" and global "false" and get an m_Elements list, e.g. for
		/// objects set up by InitElement.
		/// </summary>
		public void InitAction(string name, string id, string type)
		{
			m_ElementName = "Action";
			m_Name = name;
			m_ID = id;
			m_Type = type;
			m_Scope = "One";
			m_Global = "false";
			m_Elements = new List<WwiseEventObject>();
		}

		/// <summary>
		/// Unlike the sound bank version, no filter or origin is set here.
		/// </summary>
		public void InitObjectReference(string name, string id, string wu)
		{
			m_ElementName = "ObjectRef";
			m_Name = name;
			m_ID = id;
			m_WorkUnit = wu;
		}
	}
	public class WwiseEventFileGenerator
	{
		public static void GeneratorWwiseFiles(WwiseSharedFileGeneratorDesc desc)
		{
			Module1.GenerateWwiseFiles("Events", desc, Module1.AddEventObject);
		}
	}
}
