/*
 * Hides journal rows by testing a string-list field, read through the inherited PropertyInfo, in
 * one of two ways. ContainsEntry checks whether any entry equals Value, ignoring case. NumEntries
 * parses Value as an integer and compares the entry count with it. Filter returns true for rows to
 * hide, so every test is negated. Rows without a string-list field, with an unparsable count or
 * with an unknown comparison are all hidden. NumEntriesComparison is consulted only in NumEntries
 * mode, and Value stays text in both modes.
 */
using EoCPlugin.JournalDataModel;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using Journal.JournalEditor.MVVM.ViewModels.Journal;
using AlnoTix;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;

namespace Journal.JournalEditor.MVVM.ViewModels.Editor.Filtering
{
    public sealed class JournalDGStringListFilter : JournalDGAbstractFilter
    {
        /// <summary>
        /// ContainsEntry tests whole entries, not substrings; NumEntries compares Strings.Count
        /// with the number held in Value.
        /// </summary>
        public enum EComparison : int
        {
            ContainsEntry,
            NumEntries
        }

        /// <summary>
        /// Each member names the count condition a row needs in order to stay visible under
        /// NumEntries.
        /// </summary>
        public enum ENumEntriesComparison : int { 
            LessThan,
            LessThanEqualTo,
            EqualTo,
            GreaterThanEqualTo,
            GreaterThan
        }

        #region FIELDS
        private EComparison m_Comparison;

        private ENumEntriesComparison m_NumEntriesComparison;

        private string m_Value;
        #endregion

        #region PROPERTIES
        public EComparison Comparison
        {
            get { return m_Comparison; }
            set
            {
                if (m_Comparison != value)
                {
                    m_Comparison = value;
                    OnPropertyChanged(nameof(Comparison));
                }
            }
        }

        public ENumEntriesComparison NumEntriesComparison
        {
            get { return m_NumEntriesComparison; }
            set
            {
                if (m_NumEntriesComparison != value)
                {
                    m_NumEntriesComparison = value;
                    OnPropertyChanged(nameof(NumEntriesComparison));
                }
            }
        }

        public string Value
        {
            get { return m_Value; }
            set
            {
                if (m_Value != value)
                {
                    m_Value = value;
                    OnPropertyChanged(nameof(Value));
                }
            }
        }
        #endregion

        #region CONSTRUCTION
        public JournalDGStringListFilter(JournalDGFilterContainer owner, PropertyInfo propertyInfo) : base(owner, propertyInfo)
        {
            m_Comparison = EComparison.ContainsEntry;
            m_NumEntriesComparison = ENumEntriesComparison.EqualTo;
            // This empty Value fails int.TryParse, so in NumEntries mode every row is hidden and a
            // parse error is posted until a number is entered.
            m_Value = string.Empty;
        }
        #endregion

        #region ABSTRACT_IMPLEMENTIONS
        public override bool Filter(AbstractJournalItemViewModel item)
        {
            if ((PropertyInfo.GetValue(item, null) as AbstractFieldViewModel)?.AbstractModel is JournalStringListField listField) {
                switch (Comparison) {
                    // A row is kept when at least one entry equals Value, ignoring case; an entry
                    // "abc" does not match a Value of "ab".
                    case EComparison.ContainsEntry: return !listField.Strings.Any(str => str.Equals(Value, StringComparison.OrdinalIgnoreCase));
                    case EComparison.NumEntries: {
                            // Example: with Value "3" and EqualTo, a list of 2 entries is hidden
                            // (2 != 3) and a list of 3 is kept; with GreaterThan, a list of 3 is
                            // hidden (3 <= 3).
                            if (int.TryParse(Value, out int entryCount)) {
                                switch (NumEntriesComparison) {
                                    case ENumEntriesComparison.LessThan: return listField.Strings.Count >= entryCount;
                                    case ENumEntriesComparison.LessThanEqualTo: return listField.Strings.Count > entryCount;
                                    case ENumEntriesComparison.EqualTo: return listField.Strings.Count != entryCount;
                                    case ENumEntriesComparison.GreaterThanEqualTo: return listField.Strings.Count < entryCount;
                                    case ENumEntriesComparison.GreaterThan: return listField.Strings.Count <= entryCount;
                                    default: {
                                            ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("[JournalDGStringListFilter] No filter defined for comparison type {0}!", NumEntriesComparison));
                                            break;
                                        }
                                }
                            }
                            // Reached after a failed parse; the case then breaks out, and the
                            // fallback return hides the row.
                            ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("[JournalDGStringListFilter] Failed to parse {0} to an integer for NumEntries type filter!", Value));
                            break;
                        }
                    default: {
                            // Only reached for an EComparison value outside the two named members.
                            ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("[JournalDGStringListFilter] No filter defined for comparison type {0}!", Comparison));
                            break;
                        }
                }
            }

            // Filter everything by default
            return true;
        }
        #endregion
    }
}
