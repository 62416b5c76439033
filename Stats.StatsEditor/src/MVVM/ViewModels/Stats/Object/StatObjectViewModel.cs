using System;
using System.Collections.Generic;
using System.Linq;
using BelraLor;
using Stats.StatsDataModel.Stats.Object;
using Stats.StatsEditor.Documents;
using Stats.StatsEditor.MVVM.ViewModels.Stats.Definitions;

namespace Stats.StatsEditor.MVVM.ViewModels.Stats.Object
{
    /// <summary>
    /// One row of the stats grid. Items[i] is the cell of the row's field for the i-th column of
    /// the definition view model (null where the row has no such field); the cells are matched to
    /// the model's fields again on each sync, since a command may put a new field in a place.
    /// </summary>
    public sealed class StatObjectViewModel : AbstractViewModel
    {
        private readonly StatObjectDefinitionViewModel m_Definition;
        private readonly StatsDocument m_Document;

        public StatObject Model { get; }

        public List<StatObjectFieldViewModel> Items { get; private set; }

        public string Name => Model.Name;

        public bool IsVisible => Model.IsVisible;

        public uint VisibleIndex => Model.VisibleIndex;

        public string Color => Model.Color;

        public bool IsSelected => Model.IsSelected;

        public bool IsSubStat => Model.IsSubStat;

        public bool IsEmpty => Model.IsEmpty;

        public StatObjectViewModel(StatObject model, StatObjectDefinitionViewModel definition, StatsDocument document)
        {
            Model = model ?? throw new ArgumentNullException(nameof(model));
            m_Definition = definition ?? throw new ArgumentNullException(nameof(definition));
            m_Document = document ?? throw new ArgumentNullException(nameof(document));
            Items = new List<StatObjectFieldViewModel>();
            Items = ReadItems();
        }

        public void SyncToModel()
        {
            var items = ReadItems();
            if (!items.SequenceEqual(Items))
            {
                Items = items;
                OnPropertyChanged(nameof(Items));
            }
            Items.ForEach(cell => cell?.SyncToModel());

            OnPropertyChanged(nameof(Name));
            OnPropertyChanged(nameof(IsVisible));
            OnPropertyChanged(nameof(VisibleIndex));
            OnPropertyChanged(nameof(Color));
            OnPropertyChanged(nameof(IsSelected));
        }

        private List<StatObjectFieldViewModel> ReadItems()
        {
            return m_Definition.Items
                .Select(column => Model.Container.Items.TryGetValue(column.Model.Name, out var field)
                    ? Items.FirstOrDefault(cell => cell?.Model == field) ?? new StatObjectFieldViewModel(m_Document, field)
                    : null)
                .ToList();
        }
    }
}
