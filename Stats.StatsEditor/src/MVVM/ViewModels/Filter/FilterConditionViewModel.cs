/*
 * Holds an editable copy of one filter condition's text, criteria and operator for the filter
 * panel. The constructor calls SyncToModel to load the model's values into the bindable
 * properties. Edits then stay in the view model until CommitChanges writes all three back to the
 * model. Each setter raises a change notification only when the value actually differs.
 */
using System.Collections.Generic;
using System.Linq;
using Stats.StatsDataModel.Stats.Filter;
using Stats.StatsDataModel.Stats.Filter.Operator;
using BelraLor;

namespace Stats.StatsEditor.MVVM.ViewModels.Filter
{
    public sealed class FilterConditionViewModel : AbstractViewModel
    {
        private Criteria selectedCriteria;
        private OperatorBase selectedOperator;
        private string filterText;

        public FilterCondition Model { get; }

        public List<Criteria> Criterias { get; }

        public List<OperatorBase> Operators => FilterCondition.AvailableOperatorList;

        public Criteria SelectedCriteria
        {
            get { return selectedCriteria; }
            set
            {
                if (value != selectedCriteria)
                {
                    selectedCriteria = value;
                    OnPropertyChanged("SelectedCriteria");
                }
            }
        }

        public OperatorBase SelectedOperator
        {
            get { return selectedOperator; }
            set
            {
                if (value != selectedOperator)
                {
                    selectedOperator = value;
                    OnPropertyChanged("SelectedOperator");
                }
            }
        }

        public string FilterText
        {
            get { return filterText; }
            set
            {
                if (value != filterText)
                {
                    filterText = value;
                    OnPropertyChanged("FilterText");
                }
            }
        }

        public FilterConditionViewModel(FilterCondition condition, List<Criteria> criterias)
        {
            Criterias = criterias;
            Model = condition;
            SyncToModel();
        }

        public void SyncToModel()
        {
            FilterText = Model.FilterText;
            // Picks the list entry equal to the model's criteria, or falls back to the first entry
            // when none matches. In FilterViewModel's lists that first entry is
            // Criteria.AnyCriteria. The result is null only if the list is empty.
            SelectedCriteria = Criterias.FirstOrDefault(criteria => criteria.Equals(Model.Criteria)) ?? Criterias.FirstOrDefault();
            // A null operator on the model falls back to the first available operator.
            SelectedOperator = Model.Operator ?? Operators.FirstOrDefault();
        }

        public void CommitChanges()
        {
            // Overwrites the model in place; FilterViewModel clones the model afterwards, so the
            // applied filter does not share this instance.
            Model.FilterText = FilterText;
            Model.Criteria = SelectedCriteria;
            Model.Operator = selectedOperator;
        }
    }
}
