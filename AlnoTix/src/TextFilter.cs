using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace AlnoTix
{
	/// <summary>
	/// Filters objects based on their name.
	/// </summary>
	public class TextFilter : EditableObjectFilter
	{
		/// <summary>
		/// One word of a filter text; a leading '!' marks a word that must not occur.
		/// </summary>
		public struct Word
		{
			public string m_Text;
			public bool m_Exclude;

			public Word(string text)
			{
				m_Text = text.TrimStart('!');
				m_Exclude = m_Text.Length != text.Length;
			}
		}

		/// <summary>
		/// Each space-separated word becomes its own lookahead, so every word must occur in the
		/// name in any order; "door red" builds ^(?=.*door)(?=.*red).*$.
		/// </summary>
		private string m_FilterText;
		private Regex m_GUIDRegex = new Regex(@"[a-fA-F0-9]{8}-[a-fA-F0-9]{4}-[a-fA-F0-9]{4}-[a-fA-F0-9]{4}-[a-fA-F0-9]{12}", RegexOptions.Compiled);

		/// <summary>
		/// Get/set enabled state.
		/// </summary>
		public override bool Enabled
		{
			// A filter with empty text reports disabled even when switched on, so Filter passes
			// every object through.
			get { return base.Enabled && !string.IsNullOrEmpty(FilterText); }
			set { base.Enabled = value; }
		}

		/// <summary>
		/// Get/set filter text.
		/// </summary>
		public string FilterText
		{
			get { return m_FilterText; }
			set { m_FilterText = value; }
		}

		/// <summary>
		/// Filter an input EditableObject.
		/// </summary>
		/// <param name="obj">Object to filter.</param>
		/// <returns>Filtered result.</returns>
		public override EditableObject Filter(EditableObject obj)
		{
			string words = null;
			words = "";
			bool filterGUID = false;
			
			if (!string.IsNullOrEmpty(m_FilterText))
			{
				// Words are escaped before insertion, so regex metacharacters in the filter text
				// match literally.
				words = string.Join(")(?=.*", Array.ConvertAll(m_FilterText.Split(' '), Regex.Escape));

				// Only a full 36-character GUID text enables the exact ID match, compared against
				// obj.GUID.ToString().
				if (m_FilterText.Length == 36 && m_GUIDRegex.IsMatch(m_FilterText))
					filterGUID = true;
			}

			Regex nameRegex = new Regex(@"^(?=.*" + words + ").*$", RegexOptions.IgnoreCase);

			if (Enabled)
				return (nameRegex.IsMatch(obj.Name) || (filterGUID && obj.GUID.ToString() == m_FilterText)) ? obj : null;

			return obj;
		}

		/// <summary>
		/// Whether a name passes the filter: it holds every word of the filter text, in any order.
		/// </summary>
		public bool Filter(string text)
		{
			if (!Enabled || string.IsNullOrEmpty(m_FilterText))
				return true;
			string words = string.Join(")(?=.*", Array.ConvertAll(m_FilterText.Split(' '), Regex.Escape));
			return new Regex(@"^(?=.*" + words + ").*$", RegexOptions.IgnoreCase).IsMatch(text ?? string.Empty);
		}
	}
}
