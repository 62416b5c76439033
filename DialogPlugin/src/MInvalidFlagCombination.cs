/*
 * Holds one invalid flag combination under a parent node, along with the user's choice to ignore
 * it. The form's grid binds to Ignore and ParentNodeUUIDDescription, and the form shows
 * Description for the selected row. Equals compares the ignore mark, the flags regardless of
 * order, and the parent UUID.
 */
using System;

namespace AlreRio
{
	public class MInvalidFlagCombination
	{
		private bool m_Ignore;

		private MFlagSet m_Flags;

		private string m_ParentNodeUUID;

		private IDialog m_Dialog;

		public bool Ignore
		{
			get
			{
				return m_Ignore;
			}
			set
			{
				m_Ignore = value;
			}
		}

		public MFlagSet Flags
		{
			get
			{
				return m_Flags;
			}
			set
			{
				m_Flags = value;
			}
		}

		public string ParentNodeUUIDDescription
		{
			get
			{
				string result;
				// A null or empty parent UUID stands for the greeting node.
				if (!string.IsNullOrEmpty(m_ParentNodeUUID))
				{
					result = m_ParentNodeUUID;
				}
				else
				{
					result = "Greeting node";
				}
				return result;
			}
		}

		/// <summary>What the combination is: the flags that siblings under the parent all check.</summary>
		public string Description
		{
			get
			{
				System.Text.StringBuilder text = new System.Text.StringBuilder();
				text.Append("More than one child of ").Append(ParentNodeUUIDDescription).Append(" checks the same flags, so the game can't tell them apart:");
				// With no flags, only the heading sentence is returned.
				if (m_Flags != null)
				{
					foreach (System.Collections.Generic.KeyValuePair<IFlagInfo, System.Collections.Generic.List<IFlag>> category in m_Flags)
					{
						foreach (IFlag flag in category.Value)
						{
							// Each flag gets its own line, placed after the heading; for example,
							// category A with flag B and CheckValue false adds "A: B = false".
							text.AppendLine().Append(category.Key.Name).Append(": ").Append(flag.Name).Append(flag.CheckValue ? " = true" : " = false");
						}
					}
				}
				return text.ToString();
			}
		}

		public string ParentNodeUUID
		{
			get
			{
				return m_ParentNodeUUID;
			}
			set
			{
				m_ParentNodeUUID = value;
			}
		}

		public MInvalidFlagCombination(IDialog dialog)
		{
			m_Dialog = dialog;
		}

		public override bool Equals(object obj)
		{
			// The exact runtime type must match, so an instance of a derived type never equals a
			// base instance.
			if (obj != null && GetType() == obj.GetType())
			{
				MInvalidFlagCombination other = (MInvalidFlagCombination)obj;
				return other.m_Ignore.Equals(m_Ignore) && other.m_Flags.EqualsIgnoreOrder(m_Flags) && string.Equals(other.m_ParentNodeUUID, m_ParentNodeUUID);
			}
			return false;
		}
	}
}
