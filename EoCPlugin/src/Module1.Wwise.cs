/*
 * Writes each Wwise document as a .wwu XML file under the project folder, optionally deleting
 * earlier work units first. Each file is built through a context holding an XmlDocument, a current
 * node and a stack of parents. WwiseEnter appends a child and descends into it, and WwiseExit
 * returns to the parent. The Add*Object procedures walk an object tree recursively. Every
 * procedure must exit exactly as often as it enters, or the next sibling ends up nested inside the
 * previous one.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using wxml;

// The Wwise work unit writer that the wxml generators call under their glue names: one .wwu XML
// file per WwiseDocument, its objects written by the generator's TAddWwiseObjectProc.
internal partial class Module1
{
	/// <summary>
	/// The target folder is the project folder, then folderName, then the descriptor's optional
	/// subfolder.
	/// </summary>
	internal static void GenerateWwiseFiles(string folderName, WwiseSharedFileGeneratorDesc desc, TAddWwiseObjectProc addObject)
	{
		WwiseFileGeneratorDesc genDesc = desc.m_GenDesc;
		// Sub folders are given with Windows separators.
		string folder = Path.Combine(genDesc.m_WwiseProjectFolder, folderName, (desc.m_Folder ?? "").Replace('\\', Path.DirectorySeparatorChar));
		// The folder is created before cleanup so that GetFiles does not fail when it is missing.
		Directory.CreateDirectory(folder);
		// Work units of an earlier export go, except the ones named to keep.
		if (genDesc.m_RemoveCurrentProject)
		{
			foreach (string oldFile in Directory.GetFiles(folder, "*.wwu"))
			{
				// Names are compared without the extension. A null keep list deletes every .wwu
				// file in the folder.
				if (desc.m_DontRemoveWU == null || !desc.m_DontRemoveWU.Contains(Path.GetFileNameWithoutExtension(oldFile)))
				{
					File.Delete(oldFile);
				}
			}
		}
		foreach (WwiseDocument document in desc.m_Documents)
		{
			// Each document gets a fresh context. Starting at the XmlDocument itself makes the
			// first entered element the root.
			WwiseFileGeneratorContext ctx = new WwiseFileGeneratorContext();
			ctx.file = new XmlDocument();
			ctx.nodeStack = new Stack<XmlNode>();
			ctx.file.AppendChild(ctx.file.CreateXmlDeclaration("1.0", "utf-8", null));
			ctx.currentNode = ctx.file;
			// The four levels are never exited. Objects go under WwiseDocument, then the type
			// element, then WorkUnit, then ChildrenList, and the open levels simply end when the
			// context is discarded.
			WwiseEnter(ctx, "WwiseDocument", "Type", document.m_Type, "ID", document.m_ID);
			WwiseEnter(ctx, document.m_Type);
			WwiseEnter(ctx, "WorkUnit", "Name", document.m_Root.m_Name, "ID", document.m_Root.m_ID, "PersistMode", "Standalone");
			WwiseEnter(ctx, "ChildrenList");
			foreach (WwiseObject obj in document.m_Childeren)
			{
				addObject(ctx, obj);
			}
			// The file path comes from the document's own relative path, not from the descriptor's
			// subfolder.
			string path = Path.Combine(genDesc.m_WwiseProjectFolder, folderName, document.m_FilePath.Replace('\\', Path.DirectorySeparatorChar));
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			ctx.file.Save(path);
			// Logger and progress are optional and skipped when null.
			genDesc.m_Logger?.Log(EWwiseGeneratorLogSeverity.Info, "Wrote " + path);
			genDesc.m_Progress?.Tick();
		}
	}

	/// <summary>
	/// Appends an element with the given attribute name/value pairs (null values are left out) to
	/// the current node and makes it current.
	/// </summary>
	internal static XmlNode WwiseEnter(WwiseFileGeneratorContext ctx, string name, params string[] attributes)
	{
		XmlElement element = ctx.file.CreateElement(name);
		// Arguments are read as name/value pairs. A trailing unpaired name is ignored, and a null
		// value drops its pair. For example, ("Name", "X", "ID", null) writes only Name="X".
		for (int i = 0; i + 1 < attributes.Length; i += 2)
		{
			if (attributes[i + 1] != null)
			{
				element.SetAttribute(attributes[i], attributes[i + 1]);
			}
		}
		ctx.currentNode.AppendChild(element);
		// The previous node is pushed so that WwiseExit can return to it.
		ctx.nodeStack.Push(ctx.currentNode);
		ctx.currentNode = element;
		return element;
	}

	internal static void WwiseExit(WwiseFileGeneratorContext ctx)
	{
		// Stack.Pop throws when the stack is empty, so every exit must match an earlier enter.
		ctx.currentNode = ctx.nodeStack.Pop();
	}

	internal static void WwiseText(WwiseFileGeneratorContext ctx, string name, string text)
	{
		// A null text writes no element, while an empty string writes an empty one.
		if (text != null)
		{
			WwiseEnter(ctx, name).InnerText = text;
			WwiseExit(ctx);
		}
	}

	internal static void AddAudioMixerObject(WwiseFileGeneratorContext ctx, WwiseObject obj)
	{
		WwiseAudioObject audio = (WwiseAudioObject)obj;
		WwiseEnter(ctx, audio.m_ElementName, "Name", audio.m_Name, "ID", audio.m_ID, "Type", audio.m_Type, "Language", audio.m_Language, "PersistMode", audio.m_PersistMode);
		WwiseText(ctx, "Comment", audio.m_Comment);
		WwiseText(ctx, "AudioFile", audio.m_AudioFile);
		if (audio.m_Properties != null && audio.m_Properties.Count > 0)
		{
			WwiseEnter(ctx, "PropertyList");
			foreach (WwiseAudioProperty property in audio.m_Properties)
			{
				// When the property is a value list, the Value attribute is left out and the value
				// is written as a ValueList/Value child instead.
				WwiseEnter(ctx, "Property", "Name", property.m_Name, "Type", property.m_Type, "Value", property.m_AsValueList ? null : property.m_Value);
				if (property.m_AsValueList)
				{
					WwiseEnter(ctx, "ValueList");
					WwiseText(ctx, "Value", property.m_Value);
					WwiseExit(ctx);
				}
				if (property.m_RTPC != null)
				{
					WwiseEnter(ctx, "RTPCList");
					// Each write gets a newly generated RTPC ID. The empty Name is still written
					// because only null values are skipped.
					WwiseEnter(ctx, "RTPC", "Name", "", "ID", EoCPlugin.DialogWwiseFileGenerator.GenerateID());
					WwiseEnter(ctx, "ReferenceList");
					WwiseEnter(ctx, "Reference", "Name", "ControlInput");
					WwiseEnter(ctx, "ObjectRef", "Name", property.m_RTPC.m_Name, "ID", property.m_RTPC.m_ID, "WorkUnitID", property.m_RTPC.m_WorkUnit);
					// These five exits close ObjectRef, Reference, ReferenceList, RTPC and
					// RTPCList, leaving Property current.
					WwiseExit(ctx);
					WwiseExit(ctx);
					WwiseExit(ctx);
					WwiseExit(ctx);
					WwiseExit(ctx);
				}
				// Closes Property.
				WwiseExit(ctx);
			}
			WwiseExit(ctx);
		}
		if (audio.m_References != null && audio.m_References.Count > 0)
		{
			WwiseEnter(ctx, "ReferenceList");
			foreach (WwiseAudioReference reference in audio.m_References)
			{
				WwiseEnter(ctx, "Reference", "Name", reference.m_Type);
				WwiseEnter(ctx, "ObjectRef", "Name", reference.m_Name, "ID", reference.m_ID, "WorkUnitID", reference.m_WorkUnit);
				WwiseExit(ctx);
				WwiseExit(ctx);
			}
			WwiseExit(ctx);
		}
		if (audio.m_Childs != null && audio.m_Childs.Count > 0)
		{
			WwiseEnter(ctx, "ChildrenList");
			foreach (WwiseAudioObject child in audio.m_Childs)
			{
				AddAudioMixerObject(ctx, child);
			}
			WwiseExit(ctx);
		}
		if (audio.m_GroupingInfo != null)
		{
			WwiseEnter(ctx, "GroupingInfo");
			WwiseEnter(ctx, "GroupingBehaviorList");
			foreach (WwiseAudioGroupingInfoItem item in audio.m_GroupingInfo.m_Items)
			{
				WwiseEnter(ctx, "Grouping");
				WwiseEnter(ctx, "SwitchRef", "Name", item.m_SwitchName, "ID", item.m_SwitchID);
				WwiseExit(ctx);
				WwiseEnter(ctx, "ItemRef", "Name", item.m_AudioName, "ID", item.m_AudioID);
				WwiseExit(ctx);
				// Closes Grouping; the two exits after the loop close GroupingBehaviorList and
				// GroupingInfo.
				WwiseExit(ctx);
			}
			WwiseExit(ctx);
			WwiseExit(ctx);
		}
		if (audio.m_ActiveSource != null)
		{
			WwiseEnter(ctx, "ActiveSourceList");
			WwiseEnter(ctx, "ActiveSource", "Name", audio.m_ActiveSource.m_Name, "ID", audio.m_ActiveSource.m_ID, "Platform", "Linked");
			WwiseExit(ctx);
			WwiseExit(ctx);
		}
		// Closes the element entered at the start, which keeps the stack balanced for the caller's
		// next object.
		WwiseExit(ctx);
	}

	internal static void AddGameSyncObject(WwiseFileGeneratorContext ctx, WwiseObject obj)
	{
		WwiseGameSyncObject sync = (WwiseGameSyncObject)obj;
		WwiseEnter(ctx, sync.m_ElementName, "Name", sync.m_Name, "ID", sync.m_ID, "PersistMode", sync.m_PersistMode);
		WwiseText(ctx, "Comment", sync.m_Comment);
		if (sync.m_Childs != null && sync.m_Childs.Count > 0)
		{
			WwiseEnter(ctx, "ChildrenList");
			foreach (WwiseGameSyncObject child in sync.m_Childs)
			{
				AddGameSyncObject(ctx, child);
			}
			WwiseExit(ctx);
		}
		WwiseExit(ctx);
	}

	internal static void AddEventObject(WwiseFileGeneratorContext ctx, WwiseObject obj)
	{
		WwiseEventObject evt = (WwiseEventObject)obj;
		WwiseEnter(ctx, evt.m_ElementName, "Name", evt.m_Name, "ID", evt.m_ID, "Type", evt.m_Type, "Scope", evt.m_Scope, "Global", evt.m_Global, "WorkUnitID", evt.m_WorkUnit, "PersistMode", evt.m_PersistMode);
		WwiseText(ctx, "Comment", evt.m_Comment);
		if (evt.m_ObjectRef != null)
		{
			WwiseEnter(ctx, "ReferenceList");
			WwiseEnter(ctx, "Reference", "Name", "Target");
			// The target is written by the same procedure, nested inside the Reference element.
			AddEventObject(ctx, evt.m_ObjectRef);
			WwiseExit(ctx);
			WwiseExit(ctx);
		}
		if (evt.m_Elements != null && evt.m_Elements.Count > 0)
		{
			WwiseEnter(ctx, "ElementList");
			foreach (WwiseEventObject element in evt.m_Elements)
			{
				AddEventObject(ctx, element);
			}
			WwiseExit(ctx);
		}
		if (evt.m_Childs != null && evt.m_Childs.Count > 0)
		{
			WwiseEnter(ctx, "ChildrenList");
			foreach (WwiseEventObject child in evt.m_Childs)
			{
				AddEventObject(ctx, child);
			}
			WwiseExit(ctx);
		}
		WwiseExit(ctx);
	}

	internal static void AddSoundBankObject(WwiseFileGeneratorContext ctx, WwiseObject obj)
	{
		WwiseSoundbankObject bank = (WwiseSoundbankObject)obj;
		WwiseEnter(ctx, bank.m_ElementName, "Name", bank.m_Name, "ID", bank.m_ID, "WorkUnitID", bank.m_WorkUnit, "Filter", bank.m_Filter, "Origin", bank.m_Origin, "PersistMode", bank.m_PersistMode);
		WwiseText(ctx, "Comment", bank.m_Comment);
		// Unlike the children lists, these lists are written even when empty; only a null list is
		// skipped.
		AddSoundBankList(ctx, "ObjectInclusionList", bank.m_ObjectInclusionList);
		AddSoundBankList(ctx, "ObjectExclusionList", bank.m_ObjectExclusionList);
		AddSoundBankList(ctx, "GameSyncExclusionList", bank.m_GameSyncExclusionList);
		WwiseExit(ctx);
	}

	private static void AddSoundBankList(WwiseFileGeneratorContext ctx, string name, List<WwiseSoundbankObject> list)
	{
		if (list != null)
		{
			WwiseEnter(ctx, name);
			foreach (WwiseSoundbankObject item in list)
			{
				AddSoundBankObject(ctx, item);
			}
			WwiseExit(ctx);
		}
	}
}
