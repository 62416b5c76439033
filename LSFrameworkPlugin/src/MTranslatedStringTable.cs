/*
 * Maps translation keys to translated strings and records which existing entries were edited. It
 * also owns a native string key map, which Dispose destroys.
 */
using System;
using System.Collections.Generic;

namespace DortaLor
{
    public partial class MTranslatedStringTable : IDisposable
    {
        /// <summary>
        /// Null or empty keys are ignored. For an existing key, the content changes only if it
        /// differs, and the entry then goes into the edited set; a HashSet records repeated edits
        /// of one entry once. Editing key "A" twice with different text leaves one entry in the
        /// set. A new key creates an entry but does not mark it edited.
        /// </summary>
        public void EditTranslatedString(String tsKey, String tsContent)
        {
            MTranslatedString targetTranslatedString = null;
            if(!String.IsNullOrEmpty(tsKey))
            {
                if (m_TranslatedStringTable.ContainsKey(tsKey) == true)
                {
                    targetTranslatedString = null;
                    m_TranslatedStringTable.TryGetValue(tsKey, out targetTranslatedString);
                    if (targetTranslatedString != null)
                    {
                        if (targetTranslatedString.Content != tsContent)
                        {
                            targetTranslatedString.Content = tsContent;
                            m_EditedTranslatedStrings.Add(targetTranslatedString);
                        }
                    }
                }
                else
                {
                    MTranslatedString mts = new MTranslatedString();
                    mts.Key = tsKey;
                    mts.Content = tsContent;
                    m_TranslatedStringTable.Add(tsKey, mts);
                }
            }
        }

        /// <summary>
        /// Returns the live dictionary, so changes made through it bypass edited-string tracking.
        /// </summary>
        public Dictionary<string, MTranslatedString> InnerTable { get { return m_TranslatedStringTable; } }

        /// <summary>
        /// Returns the raw pointer. After Dispose this is null, because ReleaseStringKeyMap clears
        /// it.
        /// </summary>
        unsafe public ls.ags* GetStringKeyMap() { return m_StringKeyMap; }

        private unsafe void ReleaseStringKeyMap()
        {
            // The map is only destroyed when present; the pointer is cleared afterwards.
            if (m_StringKeyMap != null)
            {
                StringKeyMapDestroy(m_StringKeyMap);
                m_StringKeyMap = null;
            }
        }

        Dictionary<string, MTranslatedString> m_TranslatedStringTable;
        HashSet<MTranslatedString> m_EditedTranslatedStrings;
        unsafe ls.ags* m_StringKeyMap;

        #region IDisposable 멤버

        /// <summary>
        /// The key map is released only when disposing is true.
        /// </summary>
        protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
            if (disposing) {
                ReleaseStringKeyMap();
            }
        }
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }        
        #endregion
    }
}
