/*
 * Provides the shared pieces the Wwise file generators use: an XML build context with a node
 * stack, a progress counter and a logger that forward changes to subscribers, and descriptors for
 * where and what to generate. It also defines abstract types for splitting work across threads.
 * Progress and log only notify handlers and keep nothing beyond the tick counts.
 */
using AlnoTix;
using System;
using System.Collections.Generic;
using System.Xml;

namespace wxml
{
	/// <summary>
	/// State for one XmlDocument being built: nodeStack holds nodes and currentNode the one in use.
	/// </summary>
	public class WwiseFileGeneratorContext
	{
		public XmlDocument file;

		public Stack<XmlNode> nodeStack;

		public XmlNode currentNode;
	}
	public class WwiseFileGeneratorProgress
	{
		private int m_TotalTicks;

		private int m_CurrentTicks;

		private EventHandler OnProgressChangedEvent;

		public int TotalTicks
		{
			get
			{
				return m_TotalTicks;
			}
			set
			{
				m_TotalTicks = value;
			}
		}

		public int CurrentTicks
		{
			get
			{
				return m_CurrentTicks;
			}
			set
			{
				m_CurrentTicks = value;
			}
		}

		public event EventHandler OnProgressChanged
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				OnProgressChangedEvent = (EventHandler)System.Delegate.Combine(OnProgressChangedEvent, value);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				OnProgressChangedEvent = (EventHandler)System.Delegate.Remove(OnProgressChangedEvent, value);
			}
		}

		public WwiseFileGeneratorProgress()
		{
			m_TotalTicks = 0;
			m_CurrentTicks = 0;
		}

		/// <summary>
		/// Sets a new total, zeroes the count and notifies handlers; e.g. Reset(10) then three Tick
		/// calls leave 3 of 10. Tick has no upper bound, so the count can pass the total.
		/// </summary>
		public void Reset(int total)
		{
			m_TotalTicks = total;
			m_CurrentTicks = 0;
			// The handler is copied to a local so a concurrent remove cannot null it between the
			// check and the call; handlers run synchronously on the calling thread.
			EventHandler eventHandler = OnProgressChangedEvent;
			EventArgs empty = EventArgs.Empty;
			if (eventHandler != null)
			{
				eventHandler(this, empty);
			}
		}

		public void Tick()
		{
			m_CurrentTicks++;
			EventHandler eventHandler = OnProgressChangedEvent;
			EventArgs empty = EventArgs.Empty;
			if (eventHandler != null)
			{
				eventHandler(this, empty);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected void raise_OnProgressChanged(object sender, EventArgs e)
		{
			OnProgressChangedEvent?.Invoke(sender, e);
		}
	}
	public class WwiseFileGeneratorLog
	{
		private WwiseLogEntryDelegate OnLogEntryEvent;

		/// <summary>
		/// Messages reach only current subscribers; with none the call does nothing and the message
		/// is dropped.
		/// </summary>
		public void Log(EWwiseGeneratorLogSeverity severity, string msg)
		{
			WwiseLogEntryDelegate wwiseLogEntryDelegate = OnLogEntryEvent;
			if (wwiseLogEntryDelegate != null)
			{
				wwiseLogEntryDelegate(severity, msg);
			}
		}

		public event WwiseLogEntryDelegate OnLogEntry
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				OnLogEntryEvent = (WwiseLogEntryDelegate)System.Delegate.Combine(OnLogEntryEvent, value);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				OnLogEntryEvent = (WwiseLogEntryDelegate)System.Delegate.Remove(OnLogEntryEvent, value);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected void raise_OnLogEntry(EWwiseGeneratorLogSeverity severity, string msg)
		{
			OnLogEntryEvent?.Invoke(severity, msg);
		}
	}
	public class WwiseFileGeneratorDesc
	{
		public string m_WwiseProjectFolder;

		public bool m_RemoveCurrentProject;

		public WwiseFileGeneratorProgress m_Progress;

		public WwiseFileGeneratorLog m_Logger;
	}
	public class WwiseWorkUnit
	{
		public string m_Name;

		public string m_ID;

		public string m_ParentID;

		public WwiseWorkUnit(string name, string id, string parentID)
		{
			m_Name = name;
			m_ID = id;
			m_ParentID = parentID;
		}
	}
	public abstract class WwiseObject
	{
	}
	public class WwiseDocument
	{
		public string m_ID;

		public string m_ParentID;

		public string m_Type;

		public string m_FilePath;

		public WwiseWorkUnit m_Root;

		/// <summary>
		/// Readonly and pre-created, so children are added to this list rather than assigned.
		/// </summary>
		public readonly List<WwiseObject> m_Childeren = new List<WwiseObject>();
	}
	public class WwiseSharedFileGeneratorDesc
	{
		public WwiseFileGeneratorDesc m_GenDesc;

		public string m_Folder;

		public List<string> m_DontRemoveWU;

		public List<WwiseDocument> m_Documents;
	}
	/// <summary>
	/// Per-thread work item; Execute receives the thread id and a list index.
	/// </summary>
	public abstract class WwiseThreadLocalInputData
	{
		public abstract void Execute(int threadid, int listIndex);
	}
	/// <summary>
	/// Shared side of a threaded job: Count gives the item count, CreateThreadLocalData builds
	/// per-thread state that OnThreadFinished takes back, and OnComplete is the final hook.
	/// </summary>
	public abstract class WwiseThreadSharedInputData
	{
		public abstract int Count { get; }

		public abstract WwiseThreadLocalInputData CreateThreadLocalData();

		public abstract void OnThreadFinished(WwiseThreadLocalInputData data);

		public abstract void OnComplete();
	}
}
namespace EoCPlugin
{
	/// <summary>
	/// Plain record of one spoken dialog line: speaker, text, file name and sound priority, all set
	/// by the constructor.
	/// </summary>
	public class DialogWwiseLine
	{
		public string m_SpeakerID;

		public string m_SpeakerName;

		public string m_TextID;

		public string m_Text;

		public string m_FileName;

		public wxml.ESoundPriority m_Priority;

		public DialogWwiseLine(string speakerID, string speakerName, string textID, string text, string fileName, wxml.ESoundPriority priority)
		{
			m_SpeakerID = speakerID;
			m_SpeakerName = speakerName;
			m_TextID = textID;
			m_Text = text;
			m_FileName = fileName;
			m_Priority = priority;
		}
	}
}
