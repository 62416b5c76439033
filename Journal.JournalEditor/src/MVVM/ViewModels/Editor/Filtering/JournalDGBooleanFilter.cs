/*
 * Boolean filter over one journal item property: the property is read by reflection, and if it
 * holds a field view model wrapping a boolean data-model field, the item is flagged when that
 * field differs from the filter's Value.
 */
using System.Reflection;
using JournalDataModel = EoCPlugin.JournalDataModel;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using Journal.JournalEditor.MVVM.ViewModels.Journal;

namespace Journal.JournalEditor.MVVM.ViewModels.Editor.Filtering
{
    public sealed class JournalDGBooleanFilter : JournalDGAbstractFilter
    {
        private bool m_Value;

        public JournalDGBooleanFilter(JournalDGFilterContainer owner, PropertyInfo propertyInfo)
            :base(owner, propertyInfo)
        {
        }

        public bool Value
        {
            get
            {
                return m_Value;
            }

            set
            {
                if (m_Value == value)
                {
                    return;
                }

                m_Value = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Returns true for a null item or when the property does not hold a boolean field, and
        /// otherwise true only on a mismatch; for example, Value false against a field holding true
        /// gives true, while false against false gives false.
        /// </summary>
        public override bool Filter(AbstractJournalItemViewModel item)
        {
            if (item == null)
            {
                return true;
            }

            if (!(PropertyInfo.GetValue(item, null) is AbstractFieldViewModel fieldViewModel) ||
                !(fieldViewModel.AbstractModel is JournalDataModel.JournalBooleanField fieldModel))
            {
                return true;
            }

            return fieldModel.Value != Value;
        }
    }
}
