/*
 * Decides whether a journal row is hidden by comparing one of its integer fields against a number
 * set by the user. The field is read by reflection through the inherited PropertyInfo. Filter
 * answers true for rows to hide, so each case returns the negation of the condition it names. Rows
 * that are null, or whose property does not hold an integer field, are hidden as well. Comparison
 * and Value raise change notifications only when their value actually changes.
 */
using JournalIntegerField = EoCPlugin.JournalDataModel.JournalIntegerField;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using Journal.JournalEditor.MVVM.ViewModels.Journal;
using AlnoTix;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;

namespace Journal.JournalEditor.MVVM.ViewModels.Editor.Filtering
{
    public sealed class JournalDGIntegerFilter : JournalDGAbstractFilter
    {
        /// <summary>
        /// Each member names the condition a row must meet to stay visible; Filter returns true
        /// when the row fails that condition.
        /// </summary>
        public enum EComparison : int
        {
            LessThan = 0,
            LessThanEqualTo = 1,
            EqualTo = 2,
            GreaterThanEqualTo = 3,
            GreaterThan = 4
        }

        #region FIELDS
        private EComparison m_Comparison;

        private int m_Value;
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

        public int Value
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
        public JournalDGIntegerFilter(JournalDGFilterContainer owner, PropertyInfo propertyInfo) : base(owner, propertyInfo)
        {
            // A new filter starts as EqualTo, with Value at 0, the default of m_Value.
            m_Comparison = EComparison.EqualTo;
        }
        #endregion

        #region ABSTRACT_IMPLEMENTIONS
        public override bool Filter(AbstractJournalItemViewModel item)
        {
            if (item == null) {
                return true;
            }

            // Example: with Value 5 and LessThan, a field value of 3 gives false (kept), while 5
            // or 7 gives true (hidden).
            if ((PropertyInfo.GetValue(item, null) as AbstractFieldViewModel)?.AbstractModel is JournalIntegerField field) {
                switch (Comparison) {
                    case EComparison.LessThan: return field.Value >= Value;
                    case EComparison.LessThanEqualTo: return field.Value > Value;
                    case EComparison.EqualTo: return field.Value != Value;
                    case EComparison.GreaterThanEqualTo: return field.Value < Value;
                    case EComparison.GreaterThan: return field.Value <= Value;
                    default: {
                            // Only reached for an EComparison value outside the five named
                            // members, such as a cast integer; after the error is posted, the row
                            // falls through and is hidden.
                            ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("[JournalDGIntegerFilter] No filter defined for comparison type {0}!", Comparison));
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
