using System.Collections.Generic;

namespace EoCPlugin
{
	public class MScript
	{
		private string m_ResourceID;

		private ScriptParameters m_Parameters;

		public bool Equals(MScript obj)
		{
			// Equal when the resource IDs match and the parameters compare equal. Both
			// m_Parameters and obj must be non-null.
			return m_ResourceID == obj.m_ResourceID && m_Parameters.Equals(obj.m_Parameters);
		}

		private MScript()
		{
		}

		/// <summary>
		/// A script entry for the script resource with its parameters as the script declares
		/// them. The stand-in engine reads no script sources, so the parameters start empty.
		/// </summary>
		public static MScript Create(string resourceId)
		{
			MScript script = new MScript();
			script.m_ResourceID = resourceId;
			script.m_Parameters = new ScriptParameters();
			return script;
		}

		public string ResourceID
		{
			get
			{
				return m_ResourceID;
			}
			set
			{
				m_ResourceID = value;
			}
		}

		public ScriptParameters Parameters
		{
			get
			{
				return m_Parameters;
			}
			set
			{
				m_Parameters = value;
			}
		}
	}

	public class MScriptList : List<MScript>
	{
		public override bool Equals(object obj)
		{
			bool equal = true;
			MScriptList mScriptList = obj as MScriptList;
			// Lists are equal only when both are MScriptLists of the same length with pairwise
			// equal items. Anything else gives false.
			if (mScriptList != null && mScriptList.Count == Count)
			{
				int count = mScriptList.Count;
				for (int i = 0; i < count; i++)
				{
					// The non-short-circuit & keeps comparing after a mismatch, and any false
					// makes the whole result false.
					equal = mScriptList[i].Equals(this[i]) & equal;
				}
				return equal;
			}
			return false;
		}
	}
}
