/*
 * Hides journal rows whose string field, read through the inherited PropertyInfo, does not match
 * text set by the user. The match is either a case-insensitive substring or the case-insensitive
 * whole value. Rows whose property does not hold a string field are hidden. Comparison and Value
 * notify listeners only on a real change.
 */
using JournalStringField = EoCPlugin.JournalDataModel.JournalStringField;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using Journal.JournalEditor.MVVM.ViewModels.Journal;
using AlnoTix;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;

namespace Journal.JournalEditor.MVVM.ViewModels.Editor.Filtering
{
    public sealed class JournalDGStringFilter : JournalDGAbstractFilter
    {
        /// <summary>
        /// Contains matches the text anywhere in the field, and Equals needs the whole field to
        /// match; both ignore case.
        /// </summary>
        public enum EComparison : int
        {
            Contains = 0,
            Equals = 1
        }

        #region FIELDS
        private EComparison m_Comparison;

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
        public JournalDGStringFilter(JournalDGFilterContainer owner, PropertyInfo propertyInfo) : base(owner, propertyInfo)
        {
            m_Comparison = EComparison.Contains;
            // Value starts empty, and IndexOf with an empty string returns 0, so a fresh Contains
            // filter keeps every string-field row.
            m_Value = string.Empty;
        }
        #endregion

        #region ABSTRACT_IMPLEMENTIONS
        public override bool Filter(AbstractJournalItemViewModel item)
        {
            // Example: with Value "ab", Contains keeps "xAbY" (index 1) and hides "xyz" (index
            // -1); Equals keeps only case variants of "ab".
            if ((PropertyInfo.GetValue(item, null) as AbstractFieldViewModel)?.AbstractModel is JournalStringField field) {
                switch (Comparison) {
                    // NOTE: Filtering outside of the conditions, so we negate the comparison checks
                    case EComparison.Contains: return field.Value.IndexOf(Value, StringComparison.OrdinalIgnoreCase) < 0;
                    case EComparison.Equals: return !field.Value.Equals(Value, StringComparison.OrdinalIgnoreCase);
                    default: {
                            // Only reached for an EComparison value other than Contains and
                            // Equals; after the error, the fallback below hides the row.
                            ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("[JournalDGStringFilter] No filter defined for comparison type {0}!", Comparison));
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
