using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace AlnoTix
{
    public class ObjectTextFilter : EditableObjectFilter
    {
        /// <summary>
        /// Filtering is only active when it is switched on and there is filter text, so empty text
        /// lets every object through.
        /// </summary>
        public override bool Enabled
        {
            get { return base.Enabled == true && !String.IsNullOrEmpty(m_FilterText); }
            set { base.Enabled = value; }
        }

        public string FilterText
        {
            get { return m_FilterText; }
            set
            {
                m_FilterText = value;

                Guid parsedGuid;

                // Text in the hyphenated "D" GUID form switches the filter to an exact ID match.
                // The word list from the previous text is left as it is, but it is not used.
                if (Guid.TryParseExact(value, "D", out parsedGuid) == true)
                {
                    m_ParsedGuid = parsedGuid;
                    m_IsGuid = true;
                }
                else
                {
                    m_FilterSubWords.Clear();
                    m_IsGuid = false;

                    char[] seperator = { ' ' };
                    // Splits the text on spaces, and repeated spaces add no empty words.
                    // TextFilter.Word decides for each word whether it excludes.
                    string[] words = m_FilterText.Split(seperator, StringSplitOptions.RemoveEmptyEntries);

                    for (int i = 0; i < words.Length; ++i)
                        m_FilterSubWords.Add(new TextFilter.Word(words[i]));
                }
            }
        }

        /// <summary>
        /// An object passes only if it contains every include word and none of the exclude words,
        /// checked as case-insensitive substrings of Name or DisplayName.
        /// </summary>
        override public EditableObject Filter(EditableObject obj)
        {
            if (!Enabled)
                return obj;

            if (m_IsGuid)
            {
                return (obj.GUID == m_ParsedGuid) ? obj : null;
            }

            foreach (var word in m_FilterSubWords)
            {
                if (obj.Name.IndexOf(word.m_Text, StringComparison.OrdinalIgnoreCase) != -1 ||
                    obj.DisplayName.IndexOf(word.m_Text, StringComparison.OrdinalIgnoreCase) != -1)
                {
                    // Word match!

                    // If it wasnt marked exclude, it was a found word, evaluate next filter

                    // If it was marked exclude its a found exclude word, we just return NULL

                    if (word.m_Exclude == false)
                        continue;

                    else
                        return null;
                }

                // If it wasnt marked exclude, its a unfound must-hit word, we just return NULL

                if (word.m_Exclude == false)
                    return null;

                // Otherwise it is an exclude word which was not found, so we continue the filter evaluation
            }

            return obj;
        }

        string m_FilterText;
        List<TextFilter.Word> m_FilterSubWords = new List<TextFilter.Word>();
        System.Guid m_ParsedGuid;
        bool m_IsGuid;
    }
}
